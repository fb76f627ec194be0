/*
 * A ComboBox with a templated search text box, placeholder text and search image that raises a
 * bubbling DoSearch routed event. OnApplyTemplate looks up the three named template parts once and
 * wires their events. Return in the text box, a click on the image and any selection change all go
 * to RaiseDoSearchEvent, which raises DoSearch only when the text box holds text. Clicking the
 * placeholder focuses the text box, and focusing it selects all its text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiteVel
{
    public class SearchBox : ComboBox
    {
        /// <summary>
        /// Makes the control look up a default style keyed by SearchBox instead of the ComboBox
        /// one.
        /// </summary>
        static SearchBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SearchBox), new FrameworkPropertyMetadata(typeof(SearchBox)));
        }

        private TextBox textBox;
        private TextBlock emptySearchTextBlock;
        private Image searchImage;

        /// <summary>
        /// Defaults to "Search..."; read and written through EmptySearchText.
        /// </summary>
        public static readonly DependencyProperty EmptySearchTextProperty =
          DependencyProperty.Register("EmptySearchText", typeof(string), typeof(SearchBox),
          new UIPropertyMetadata("Search..."));

        public override void OnApplyTemplate()
        {
            // The null check wires handlers only on the first template application, so reapplying
            // the template adds no duplicate handlers, but parts of a later template are never
            // picked up. The template must supply all three parts with these names and types, or
            // the hookups below throw on null.
            if (null == textBox)
            {
                textBox = Template.FindName("PART_SearchContentTextBox", this) as TextBox;
                emptySearchTextBlock = Template.FindName("PART_NoActiveSearchTextBlock", this) as TextBlock;
                searchImage = Template.FindName("PART_SearchImage", this) as Image;
                this.SelectionChanged += new SelectionChangedEventHandler(SearchBox_SelectionChanged);
                searchImage.MouseDown += new MouseButtonEventHandler(searchImage_MouseDown);
                textBox.PreviewKeyUp += new KeyEventHandler(textBox_PreviewKeyUp);
                textBox.GotFocus += new RoutedEventHandler(textBox_GotFocus);
                emptySearchTextBlock.MouseDown += new MouseButtonEventHandler(emptySearchTextBlock_MouseDown);
            }
            base.OnApplyTemplate();
        }


        void emptySearchTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            textBox.Focus();
        }

        void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            textBox.SelectAll();
        }

        /// <summary>
        /// Uses key-up, so the search fires when Return is released, not pressed.
        /// </summary>
        private void textBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key) {
                RaiseDoSearchEvent();
            }
        }

        private void searchImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RaiseDoSearchEvent();
        }

        private void SearchBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaiseDoSearchEvent();
        }

        public string EmptySearchText
        {
            get { return (string)GetValue(EmptySearchTextProperty); }
            set { SetValue(EmptySearchTextProperty, value); }
        }

        public static readonly RoutedEvent DoSearchEvent = EventManager.RegisterRoutedEvent(
            "DoSearch", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchBox));

        public event RoutedEventHandler DoSearch
        {
            add
            {
                AddHandler(DoSearchEvent, value);
            }
            remove
            {
                RemoveHandler(DoSearchEvent, value);
            }
        }

        /// <summary>
        /// With empty text nothing is raised, so Return, image clicks and selection changes on a
        /// blank box are ignored.
        /// </summary>
        void RaiseDoSearchEvent()
        {
            if (textBox.Text.Length > 0)
            {
                RoutedEventArgs args = new RoutedEventArgs(SearchBox.DoSearchEvent);
                RaiseEvent(args);
            }
        }

        /// <summary>
        /// Hides the inherited Text and reads and writes the inner text box instead, which works
        /// only after OnApplyTemplate has found it.
        /// </summary>
        public string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
