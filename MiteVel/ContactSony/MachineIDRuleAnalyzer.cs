/*
 * Decides whether the current machine passes a rule node's machine-ID test. The constructor reads
 * the node's Operator attribute once. RunRuleAnalyzer then sends an Include rule to IncludeOperate
 * and an Exclude rule to ExcludeOperate. Each of these walks the node's children and compares each
 * child's numeric Value with the ID that CommonInfor.GetMachineID returns. Any other operator lets
 * the rule pass.
 */
using System;

namespace MiteVel.ContactSony
{
    class MachineIDRuleAnalyzer : RuleAnalyzer
    {
        private MachineIDRuleOperator _operator;

        /// <summary>
        /// Stores the node in the inherited _ruleNode before GetOperands runs, because GetOperands
        /// reads from that field.
        /// </summary>
        public MachineIDRuleAnalyzer(KeyUtilities.XMLWrapper ruleNode)
        {
            _ruleNode = ruleNode;
            GetOperands();
        }

        private void GetOperands()
        {
            // With a null node, _operator keeps its default enum value and no attribute is read.
            if (_ruleNode != null)
            {
                _operator = TurnToOperatorEnum(_ruleNode.GetAttrValue("Operator"));
            }
        }

        private MachineIDRuleOperator TurnToOperatorEnum(string strOperator)
        {
            MachineIDRuleOperator oper = MachineIDRuleOperator.UNKNOWN;

            // Matching is exact and case-sensitive, so "include", a missing attribute or any other
            // text leaves UNKNOWN.
            switch (strOperator)
            {
                case "Include":
                    oper = MachineIDRuleOperator.INCLUDE;
                    break;
                case "Exclude":
                    oper = MachineIDRuleOperator.EXCLUDE;
                    break;
            }

            return oper;
        }

        private bool IncludeOperate()
        {
            bool bMachineIDMeet = false;
            // The Value reads below follow each FirstChild2 or NextSibling2 step, so these calls
            // move the node that the reads apply to; false here means the rule has no children.
            bool breturn = _ruleNode.FirstChild2();
            if (!breturn)
            {
                // no machineID clause means any machine category is acceptable
                bMachineIDMeet = true;
            }
            else
            {
                KeyUtilities.SnyUtilsWrapper.SonyMachineIDEnum machineid = (KeyUtilities.SnyUtilsWrapper.SonyMachineIDEnum)0;
                KeyUtilities.CommonInfor cinfo = new KeyUtilities.CommonInfor();
                cinfo.GetMachineID(ref machineid);

                string strTemp = string.Empty;

                do
                {
                    strTemp = _ruleNode.GetAttrValue("Value");
                    // An empty Value matches every machine. Otherwise the text is parsed as a
                    // UInt32 and compared: with children "5" then "3" on machine 3, the match
                    // comes at the second child. A non-numeric Value makes Convert.ToUInt32 throw.
                    if (strTemp == string.Empty ||
                        machineid == (KeyUtilities.SnyUtilsWrapper.SonyMachineIDEnum)Convert.ToUInt32(strTemp))
                    {
                        bMachineIDMeet = true;
                        break;
                    }
                } while (_ruleNode.NextSibling2());
            }

            return bMachineIDMeet;
        }

        private bool ExcludeOperate()
        {
            // Starts as passing, and only a matching child turns it to false.
            bool bMachineIDMeet = true;
            bool breturn = _ruleNode.FirstChild2();
            if (!breturn)
            {
                // no machineID clause means any machine category is acceptable
                bMachineIDMeet = true;
            }
            else
            {
                KeyUtilities.SnyUtilsWrapper.SonyMachineIDEnum machineid = (KeyUtilities.SnyUtilsWrapper.SonyMachineIDEnum)0;
                KeyUtilities.CommonInfor cinfo = new KeyUtilities.CommonInfor();
                cinfo.GetMachineID(ref machineid);

                string strTemp = string.Empty;

                do
                {
                    strTemp = _ruleNode.GetAttrValue("Value");
                    // Unlike the include case, empty Values are skipped here, so an empty entry
                    // never excludes a machine; machine 3 with children "" and "3" fails on the
                    // second.
                    if (strTemp != string.Empty &&
                        machineid == (KeyUtilities.SnyUtilsWrapper.SonyMachineIDEnum)Convert.ToUInt32(strTemp))
                    {
                        bMachineIDMeet = false;
                        break;
                    }
                } while (_ruleNode.NextSibling2());
            }

            return bMachineIDMeet;
        }

        public override bool RunRuleAnalyzer()
        {
            // UNKNOWN, or any operator not handled below, keeps this true so the rule passes.
            bool bMachineIDMeet = true;

            switch (_operator)
            {
                case MachineIDRuleOperator.INCLUDE:
                    bMachineIDMeet = IncludeOperate();
                    break;
                case MachineIDRuleOperator.EXCLUDE:
                    bMachineIDMeet = ExcludeOperate();
                    break;
            }

            return bMachineIDMeet;
        }
    }
}
