/*
 * Chooses the rule analyzer class for a check category and hands it the rule node, which each
 * analyzer reads in its own constructor.
 */
namespace MiteVel.ContactSony
{
    public class RuleAnalyzerFactory
    {
        public static RuleAnalyzer CreateRuleAnalyzer(KeyUtilities.XMLWrapper ruleNode, RuleAnalyzerCategory checkCategory)
        {
            RuleAnalyzer ruleAnalyzer = null;
            switch (checkCategory)
            {
                case RuleAnalyzerCategory.DATE_CHECK:
                    ruleAnalyzer = new DataTypeRuleAnalyzer(ruleNode);
                    break;
                case RuleAnalyzerCategory.MACHINEID_CHECK:
                    ruleAnalyzer = new MachineIDRuleAnalyzer(ruleNode);
                    break;
            }

            // Null for any category other than the two handled, so callers must check before use.
            return ruleAnalyzer;
        }
    }
}
