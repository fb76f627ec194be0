using KeyUtilities;

namespace MiteVel.ContactSony {
    /// <summary>
    /// all other RuleAnalyzer classes inherit from this class
    /// </summary>
    /// 
    public abstract class RuleAnalyzer {
        /// <summary>
        /// Each subclass assigns and reads this; the base class never touches it.
        /// </summary>
        protected XMLWrapper _ruleNode;
        public abstract bool RunRuleAnalyzer();

    }
}
