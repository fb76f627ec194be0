using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using VCUtility;

namespace MiteVel.CRM
{
    /// <summary>
    /// Shown by the recovery media wizard while the recovery service initializes; the wizard
    /// closes it when the service reports the end of the initialization.
    /// </summary>
    public class WaitWindow : Window
    {
        public WaitWindow()
        {
            Title = VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "Initializing");
            Content = new TextBlock { Text = Title, Margin = new Thickness(24) };
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }
    }

    /// <summary>
    /// Waits on the UI thread while the dispatcher keeps drawing, so that a window just shown
    /// appears before the work that follows.
    /// </summary>
    public class Sleep
    {
        public void Sleeper(int milliseconds)
        {
            DispatcherFrame frame = new DispatcherFrame();
            new DispatcherTimer(TimeSpan.FromMilliseconds(milliseconds), DispatcherPriority.Background,
                delegate(object sender, EventArgs e)
                {
                    ((DispatcherTimer)sender).Stop();
                    frame.Continue = false;
                }, Dispatcher.CurrentDispatcher);
            Dispatcher.PushFrame(frame);
        }
    }

    /// <summary>
    /// Text with a link after it in a TextBlock.
    /// </summary>
    public static class TextBlockHelper
    {
        public static void CreateInlineLink(TextBlock textBlock, string text, string linkText, RoutedEventHandler click)
        {
            Hyperlink link = new Hyperlink(new Run(linkText));
            link.Click += click;
            textBlock.Inlines.Clear();
            textBlock.Inlines.Add(new Run(text + " "));
            textBlock.Inlines.Add(link);
        }
    }
}
