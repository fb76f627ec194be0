/*
 * Base for rule evaluators: subclasses get a field for their XML rule node and one abstract check,
 * RunRuleAnalyzer, that returns whether the rule holds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using System.Management;
using System.Data;
using KeyUtilities;


namespace MiteVel
{
    #region Rule Analyzer classes
    public abstract class RuleAnalyzer
    {
        protected XMLWrapper _ruleNode;

        public abstract Boolean RunRuleAnalyzer();
    }
    #endregion
}
