/*
 * Evaluates a date rule taken from an XML rule node. The constructor reads the operator, a source
 * Id and an interval with its unit. RunRuleAnalyzer then looks that Id up in a registration XML
 * file on disk, parses the text it finds as a date, and checks the current time against a limit
 * built from that date and the interval. The registration file is first read as plain XML and, if
 * that yields nothing, through a chain of decryption attempts. A missing file, an unknown operator
 * or unit, or an unreadable date makes the rule return false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using KeyUtilities;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;

namespace MiteVel.ContactSony
{
    /// <summary>
    /// Date-rule implementation of RuleAnalyzer. All operand fields are fixed at construction and
    /// only read afterwards. Each run of RunRuleAnalyzer re-reads the registration file and the
    /// current clock, so the same instance can give different answers over time.
    /// </summary>
    class DataTypeRuleAnalyzer : RuleAnalyzer
    {
        //
        // String of the period. this may be be variable by operator
        // 
        private string _interval;

        //
        // Unit of the period(Year,Month,Day). this may be variable by operator
        //
        private IntervalUnit _intervalUnit;

        //
        // ID of getting from the registration file.
        // If operator is reference 'From' attribute,
        // this is getting from Rule=>From element tag
        // 
        private string _idValue;

        //
        // Operator type
        // 
        private DateTypeRuleOpetator _operator;

        /// <summary>
        /// Analyze data type rule with operators.
        /// Prepare operands from a Id value to search client system
        /// according to operator type.
        /// if operator is 'From' referenced, Id is obtained 
        /// by <Sensor> tag which has 'Id' attribute same 
        /// <From> id value from rule.xml file.
        /// </summary>
        /// <param name="ruleNode">The wrapping rule node</param>
        public DataTypeRuleAnalyzer(XMLWrapper ruleNode)
        {
            // This must be stored before GetOperands runs, because GetOperands reads every operand
            // from this node and does nothing when it is null.
            _ruleNode = ruleNode;
            GetOperands();
        }

        /// <summary>
        /// Returns true only when a date was found for _idValue, that date parsed, and the chosen
        /// operator's comparison against DateTime.Now holds.
        /// </summary>
        public override bool RunRuleAnalyzer()
        {
            bool result = true;

            string targetValue = String.Empty;
            // targetValue stays empty when neither registration file exists or the Id is not
            // found, which leads to the false branch below.
            GetFromDateTimeByID(_idValue, ref targetValue);

            if (!String.IsNullOrEmpty(targetValue))
            {
                //
                // Treat targetValue as DateTime type
                //
                bool isParseSuccess = true;
                // This value is only used if one of the two parses below succeeds; if both fail
                // the method returns before reaching the switch.
                DateTime fromDate = new DateTime();

                try {
                    // The en-US culture reads numeric dates month-first, so 03/04 with a year is
                    // taken as March 4.
                    fromDate = DateTime.Parse(targetValue, new CultureInfo("en-US"));
                } catch {
                    isParseSuccess = false;
                }

                if (!isParseSuccess) {
                    try
                    {
                        // This is only reached when the en-US parse throws, and it reads
                        // day-first. If it also fails, the rule fails.
                        fromDate = DateTime.ParseExact(targetValue, "dd/MM/yyyy", new CultureInfo("en-US"));
                        isParseSuccess = true;
                    }
                    catch {}
                }
                // Both parses failed, so the rule fails without looking at the operator.
                if (!isParseSuccess)
                {
                    return false;
                }

                // Each operator method builds its own limit from fromDate and the interval.
                // UNKNOWN comes from an unrecognised or missing Operator attribute; it falls to
                // the default branch and fails.
                switch (_operator) {
                    case DateTypeRuleOpetator.LESS_THAN :
                        result = LessThanOperate(fromDate, _interval, _intervalUnit);
                        break;
                    case DateTypeRuleOpetator.LESS_THAN_OR_EQUAL:
                        result = LessThanOrEqualOperate(fromDate, _interval, _intervalUnit);
                        break;
                    case DateTypeRuleOpetator.MORE_THAN :
                        result = MoreThanOperate(fromDate, _interval, _intervalUnit);
                        break;
                    case DateTypeRuleOpetator.MORE_THAN_OR_EQUAL:
                        result = MoreThanOrEqualOperate(fromDate, _interval, _intervalUnit);
                        break;
                    default :
                        result = false;
                        break;
                }
            } else {
                // No registration date was found, so there is nothing to compare.
                result = false;
            }
            
            return result;
        }

        /// <summary>
        /// True while DateTime.Now is strictly before the limit, that is, while the period starting
        /// at fromDateTime has not yet run out. For YEAR, MONTH and DAY the limit is fromDateTime
        /// plus the interval count. For DATE the interval text is itself the limit. A null or empty
        /// interval returns false at once.
        /// </summary>
        private Boolean LessThanOperate(DateTime fromDateTime, String interval, IntervalUnit intervalUnit)
        {
            bool result = false;

            if (!String.IsNullOrEmpty(interval)) {
                
                //
                // value to compare for checking the validity of a user.
                //
                DateTime compareLimitDateTime = new DateTime();
                //
                // convert interval string value to int value using try block.
                //
                int intervalInt = 0;
                try {
                    // A non-numeric interval leaves intervalInt at 0. This is normal for DATE,
                    // which ignores the count, but for YEAR, MONTH or DAY it makes the limit equal
                    // to fromDateTime itself.
                    intervalInt = Int32.Parse(interval);
                } catch (Exception) {}
                 
                switch(intervalUnit)
                {
                    case IntervalUnit.YEAR :
                        compareLimitDateTime = fromDateTime.AddYears(intervalInt);
                        break;
                    case IntervalUnit.MONTH :
                        // AddMonths clamps to the end of the month, so a from-date of 31 January
                        // plus an interval of 1 gives the last day of February.
                        compareLimitDateTime = fromDateTime.AddMonths(intervalInt);
                        break;
                    case IntervalUnit.DAY :
                        compareLimitDateTime = fromDateTime.AddDays(intervalInt);
                        break;
                    case IntervalUnit.DATE:
                        // Set to true when the first parse throws FormatException. Despite its
                        // name, it marks that the compact Z-suffixed form should be tried next.
                        bool parsingSuccessed = false;                                                
                        try
                        {
                            // This parse uses the current culture, unlike the fixed en-US parse
                            // applied to the registration date.
                            compareLimitDateTime = DateTime.Parse(interval);
                        }
                        catch (FormatException)
                        {
                            // parsing error
                            parsingSuccessed = true;
                        }
                        if (parsingSuccessed)
                        {
                            try
                            {
                                string CDC_dt_UTC = string.Empty;
                                // A value ending in Z becomes a slash-separated date with hours
                                // and minutes. Any other value leaves CDC_dt_UTC empty, so the
                                // limit stays unset.
                                UTCDateTimeParse(interval, ref CDC_dt_UTC);
                                if (!String.IsNullOrEmpty(CDC_dt_UTC))
                                {
                                    compareLimitDateTime = DateTime.Parse(CDC_dt_UTC);
                                }
                            }
                            catch (FormatException)
                            {
                                //parsing failed
                            }
                        }
                        break;
                    default :
                        // An unrecognised unit leaves the limit at DateTime.MinValue.
                        result = false;
                        break;
                }
                // The current time is never before DateTime.MinValue, so an unset limit from an
                // unknown unit or an unreadable date gives false here without a separate check.
                if (DateTime.Compare(DateTime.Now, compareLimitDateTime) < 0)
                {
                    result = true;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Mirror of LessThanOperate: true once DateTime.Now is strictly after the limit, meaning
        /// the period from fromDateTime has already passed. The limit is built exactly as in
        /// LessThanOperate; only the final test differs.
        /// </summary>
        private Boolean MoreThanOperate(DateTime fromDateTime, String interval, IntervalUnit intervalUnit)
        {
            bool result = false;

            if (!String.IsNullOrEmpty(interval)) {
                //
                // value to compare for checking the validity of a user.
                //
                DateTime compareLimitDateTime = new DateTime();
                //
                // convert interval string value to int value using try block.
                //
                int intervalInt = 0;
                try {
                    // As in the other operators, a failed count parse yields 0. For a YEAR rule
                    // with interval "2", the limit is fromDateTime two years later.
                    intervalInt = Int32.Parse(interval);
                } catch (Exception) {}
                 
                switch(intervalUnit)
                {
                    case IntervalUnit.YEAR :
                        compareLimitDateTime = fromDateTime.AddYears(intervalInt);
                        break;
                    case IntervalUnit.MONTH :
                        compareLimitDateTime = fromDateTime.AddMonths(intervalInt);
                        break;
                    case IntervalUnit.DAY :
                        compareLimitDateTime = fromDateTime.AddDays(intervalInt);
                        break;
                    case IntervalUnit.DATE:
                        bool parsingSuccessed = false;                                                
                        try
                        {
                            // For the DATE unit, the limit is the absolute date named by the
                            // interval, and fromDateTime plays no part.
                            compareLimitDateTime = DateTime.Parse(interval);
                        }
                        catch (FormatException)
                        {
                            // parsing error
                            parsingSuccessed = true;
                        }
                        if (parsingSuccessed)
                        {
                            try
                            {
                                string CDC_dt_UTC = string.Empty;
                                // This is reached only after the culture-based parse has thrown,
                                // and it handles only the compact form ending in Z.
                                UTCDateTimeParse(interval, ref CDC_dt_UTC);
                                if (!String.IsNullOrEmpty(CDC_dt_UTC))
                                {
                                    compareLimitDateTime = DateTime.Parse(CDC_dt_UTC);
                                }
                            }
                            catch (FormatException)
                            {
                                //parsing failed
                            }
                        }
                        break;                 
                    default :
                        // The limit stays at DateTime.MinValue here, which the check below relies
                        // on.
                        result = false;
                        break;
                }
                // A strict comparison, so it is false at the exact limit instant. A limit left
                // unset (an unknown unit, or a date that cannot be read) fails the rule.
                if (compareLimitDateTime != DateTime.MinValue && DateTime.Compare(DateTime.Now, compareLimitDateTime) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Same limit as LessThanOperate, but the result is also true at the exact limit instant.
        /// An unset limit still gives false, because DateTime.Now is never at or before
        /// DateTime.MinValue.
        /// </summary>
        private Boolean LessThanOrEqualOperate(DateTime fromDateTime, String interval, IntervalUnit intervalUnit)
        {
            bool result = false;

            if (!String.IsNullOrEmpty(interval)) {
                //
                // value to compare for checking the validity of a user.
                //
                DateTime compareLimitDateTime = new DateTime();
                //
                // convert interval string value to int value using try block.
                //
                int intervalInt = 0;
                try {
                    // If the interval is "0" or non-numeric, the limit for YEAR, MONTH or DAY
                    // equals fromDateTime, so the rule holds only until that instant.
                    intervalInt = Int32.Parse(interval);
                } catch (Exception) {}
                 
                switch(intervalUnit)
                {
                    case IntervalUnit.YEAR :
                        compareLimitDateTime = fromDateTime.AddYears(intervalInt);
                        break;
                    case IntervalUnit.MONTH :
                        compareLimitDateTime = fromDateTime.AddMonths(intervalInt);
                        break;
                    case IntervalUnit.DAY :
                        compareLimitDateTime = fromDateTime.AddDays(intervalInt);
                        break;
                    case IntervalUnit.DATE:
                        bool parsingSuccessed = false;                                                
                        try
                        {
                            // If this parse succeeds, the compact-form branch below is skipped.
                            compareLimitDateTime = DateTime.Parse(interval);
                        }
                        catch (FormatException)
                        {
                            // parsing error
                            parsingSuccessed = true;
                        }
                        if (parsingSuccessed)
                        {
                            try
                            {
                                string CDC_dt_UTC = string.Empty;
                                // Leaves the limit unset when the value does not end in Z.
                                UTCDateTimeParse(interval, ref CDC_dt_UTC);
                                if (!String.IsNullOrEmpty(CDC_dt_UTC))
                                {
                                    compareLimitDateTime = DateTime.Parse(CDC_dt_UTC);
                                }
                            }
                            catch (FormatException)
                            {
                                //parsing failed
                            }
                        }
                        break;                    
                    default :
                        result = false;
                        break;
                }
                // Less-or-equal means the limit instant itself still counts as within the period.
                if (DateTime.Compare(DateTime.Now, compareLimitDateTime) <= 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// True once DateTime.Now reaches or passes the limit, which is built the same way as in
        /// the other three operators. Without the MinValue guard in the final test, an unset limit
        /// would always satisfy the comparison.
        /// </summary>
        private Boolean MoreThanOrEqualOperate(DateTime fromDateTime, String interval, IntervalUnit intervalUnit)
        {
            bool result = false;

            if (!String.IsNullOrEmpty(interval)) {
                //
                // value to compare for checking the validity of a user.
                //
                DateTime compareLimitDateTime = new DateTime();
                //
                // convert interval string value to int value using try block.
                //
                int intervalInt = 0;
                try {
                    // A count such as "30" with the DAY unit puts the limit thirty days after
                    // fromDateTime.
                    intervalInt = Int32.Parse(interval);
                } catch (Exception) {}
                 
                switch(intervalUnit)
                {
                    case IntervalUnit.YEAR :
                        compareLimitDateTime = fromDateTime.AddYears(intervalInt);
                        break;
                    case IntervalUnit.MONTH :
                        compareLimitDateTime = fromDateTime.AddMonths(intervalInt);
                        break;
                    case IntervalUnit.DAY :
                        compareLimitDateTime = fromDateTime.AddDays(intervalInt);
                        break;
                    case IntervalUnit.DATE:
                        bool parsingSuccessed = false;                                                
                        try
                        {
                            // A readable date here becomes the limit directly.
                            compareLimitDateTime = DateTime.Parse(interval);
                        }
                        catch (FormatException)
                        {
                            // parsing error
                            parsingSuccessed = true;
                        }
                        if (parsingSuccessed)
                        {
                            try
                            {
                                string CDC_dt_UTC = string.Empty;
                                // The compact-form conversion is tried only after the
                                // culture-based parse has failed.
                                UTCDateTimeParse(interval, ref CDC_dt_UTC);
                                if (!String.IsNullOrEmpty(CDC_dt_UTC))
                                {
                                    compareLimitDateTime = DateTime.Parse(CDC_dt_UTC);
                                }
                            }
                            catch (FormatException)
                            {
                                //parsing failed
                            }
                        }
                        break;                   
                    default :
                        // An unknown unit leaves the limit unset, which the guarded test below
                        // rejects.
                        result = false;
                        break;
                }
                // A limit left unset fails the rule, as in MoreThanOperate.
                if (compareLimitDateTime != DateTime.MinValue && DateTime.Compare(DateTime.Now, compareLimitDateTime) >= 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Rewrites a compact timestamp of the form yyyyMMddTHHmmssZ into yyyy/MM/dd HH:mm for
        /// DateTime.Parse. It checks only that the last character is Z, then slices fixed
        /// positions: 0-3 year, 4-5 month, 6-7 day, skipping index 8, then 9-10 hour and 11-12
        /// minute. Seconds and the Z are dropped. Input that does not end in Z leaves fromDate
        /// unchanged.
        /// </summary>
        private void UTCDateTimeParse(String strTUCDateTime, ref string fromDate)
        {
            //20120914T080903Z
            if ('Z' == strTUCDateTime[strTUCDateTime.Length - 1])
            {
                string year = strTUCDateTime.Substring(0, 4);
                string month = strTUCDateTime.Substring(4, 2);
                string day = strTUCDateTime.Substring(6, 2);
                string hour = strTUCDateTime.Substring(9, 2);
                string min = strTUCDateTime.Substring(11, 2);
                StringBuilder sb = new StringBuilder();
                sb.Append(year);
                sb.Append("/");
                sb.Append(month);
                sb.Append("/");
                sb.Append(day);
                sb.Append(" ");
                sb.Append(hour);
                sb.Append(":");
                sb.Append(min);

                fromDate = sb.ToString();
            }
        }

        /// <summary>
        /// Fills the operand fields from _ruleNode. A missing To child leaves _interval null and
        /// _intervalUnit at its default, so every operator method returns false at its
        /// empty-interval check.
        /// </summary>
        private void GetOperands()
        {
            if (_ruleNode != null)
            {
                // 
                // Get operator value from rule node
                //
                
                _operator = TurnToOperatorEnum(_ruleNode.GetAttrValue("Operator"));

                // Only the Id attribute of From is read. It names the element whose text is looked
                // up in the registration file.
                XMLWrapper fromWrapper = _ruleNode.GetChildWithTag("From");
                if (fromWrapper != null)
                {
                    //
                    // Get Id value to play a key value looking for comparable date time value 
                    // in the registration file
                    //
                    this._idValue = fromWrapper.GetAttrValue("Id");
                }

                XMLWrapper toWrapper = _ruleNode.GetChildWithTag("To");
                if (toWrapper != null)
                {
                    // 
                    // Get Unit value of interval value to compare date time value
                    //
                    string tempUnit = toWrapper.GetAttrValue("Unit");
                    
                    // Value is a count for the year, month and day units, and a date string for
                    // the date unit.
                    this._interval = toWrapper.GetAttrValue("Value");
                    // Unit matching ignores case. Any other text becomes UNKNOWN, which later
                    // leaves the comparison limit unset.
                    switch(tempUnit.ToLower()) {
                        case "date":
                            this._intervalUnit = IntervalUnit.DATE;
                            break;
                        case "year":
                            this._intervalUnit = IntervalUnit.YEAR;
                            break;
                        case "month":
                            this._intervalUnit = IntervalUnit.MONTH;
                            break;
                        case "day":
                            this._intervalUnit = IntervalUnit.DAY;
                            break;
                        default :
                            this._intervalUnit = IntervalUnit.UNKNOWN;
                            break;
                    }
                }
            }            
        }

        /// <summary>
        /// This is a method to turn operator name in XML Rule file
        /// to Operator enum value.
        /// </summary>
        /// 
        /// <param name="operatorName">
        /// Operator name getting from Rule xml document. this case value would be something like LessThan etc
        /// </param>
        ///
        /// <returns>Operator enum value for DataType rule</returns>
        private DateTypeRuleOpetator TurnToOperatorEnum(string operatorName)
        {
            DateTypeRuleOpetator operatorEnum = DateTypeRuleOpetator.UNKNOWN;
            if (!String.IsNullOrEmpty(operatorName))
            {
                // Matching is case-insensitive, so LessThan and lessthan both map to LESS_THAN.
                // Empty or unrecognised names stay UNKNOWN.
                switch(operatorName.ToLower()) {
                    case "lessthan" :
                        operatorEnum = DateTypeRuleOpetator.LESS_THAN;
                        break;
                    case "morethan":
                        operatorEnum = DateTypeRuleOpetator.MORE_THAN;
                        break;
                    case "lessthanorequal":
                        operatorEnum = DateTypeRuleOpetator.LESS_THAN_OR_EQUAL;
                        break;
                    case "morethanorequal":
                        operatorEnum = DateTypeRuleOpetator.MORE_THAN_OR_EQUAL;
                        break;                    
                }
            }
            return operatorEnum;
        }

        /// <summary>
        /// Get DateTime format string having receive date 
        /// from Registration.xml document
        /// </summary>
        /// <param name="idValue">
        /// id value to find in Registration.xml document
        /// </param>
        /// <param name="datePurchased">
        /// date purchased value obtained by id value from Registration.xml document
        /// </param>
        private void GetFromDateTimeByID(String idValue, ref String datePurchased)
        {
            string sony_oldPath = @"C:\ProgramData\Sony Corporation\OOBERegistration.xml";  // by requirement for old-OS , All path value including deleted
            string sony_path = @"C:\ProgramData\Sony Corporation\OOBE\Registration.xml";    // by requirement for new-OS , All path value including deleted
                        
            // The newer path is checked first. The older path is used only when the newer file
            // does not exist.
            string tempPath = sony_path;
            if (!File.Exists(tempPath))
            {
                tempPath = sony_oldPath;

                if (!File.Exists(tempPath))
                {
                    // Neither file exists. datePurchased keeps the caller's value, which
                    // RunRuleAnalyzer passes in empty.
                    return;
                }
            }
            bool bDecFailFlag = false;

            try
            {
                // The first attempt treats the file as plain XML and takes the content of the
                // child element named by idValue.
                XMLWrapper xmlData = new XMLWrapper();
                xmlData.LoadXmlFile(tempPath);
                xmlData.GetRoot2();
                datePurchased = xmlData.GetChildContent(idValue);
            }
            catch
            {
                bDecFailFlag = true;
            }

            // Decryption is tried only when the plain read threw or returned an empty string. A
            // non-empty plain result skips it entirely.
            if (bDecFailFlag || datePurchased == string.Empty)
            {
                // The flag is reset before each stage, so at every point it reports only whether
                // the latest attempt threw.
                bDecFailFlag = false;
                // start decrypt
                try
                {
                    string strXmlDecData = string.Empty;

                    try
                    {
                        // Use fixed key instead of user key
                        string keyVal = "YOUR_REGISTRATION_KEY";
                        // This is the first decryption attempt; each later attempt runs only if
                        // the one before it threw.
                        strXmlDecData = Aes.GetDecryptedContent(tempPath, keyVal);

                    } catch
                    {
                        bDecFailFlag = true;
                    }

                    if (bDecFailFlag)
                    {
                        bDecFailFlag = false;
                        try
                        {
                            // Read older data that does not include the key
                            strXmlDecData = Aes.GetDecryptedContent(tempPath);
                        }
                        catch
                        {
                            bDecFailFlag = true;
                        }
                    }
                    if (bDecFailFlag)
                    {
                        bDecFailFlag = false;
                        try
                        {
                            // The last fallback decrypts the file with RSA into strXmlDecData.
                            Rsa.DecryptFileToString(tempPath, ref strXmlDecData);
                        }
                        catch
                        {
                            bDecFailFlag = true;
                        }

                    }

                    // Only a successful decryption with non-empty output is parsed. Otherwise
                    // datePurchased keeps whatever the plain read set.
                    if (!bDecFailFlag && !string.IsNullOrEmpty(strXmlDecData))
                    {
                        XmlDocument xd2 = new XmlDocument();
                        // Malformed decrypted text throws here and is swallowed by the outer
                        // catch, leaving datePurchased unchanged.
                        xd2.LoadXml(strXmlDecData);

                        XmlNodeList xnl;
                        // The lookup is by tag name anywhere in the document, not just under the
                        // root. If several elements match, the last one's text wins; if none
                        // match, the earlier value is kept.
                        xnl = xd2.GetElementsByTagName(idValue);

                        foreach (XmlNode xn in xnl)
                        {
                            datePurchased = xn.InnerText.ToString();
                        }
                    }
                }
                catch
                {

                }
                // end of decrypt
            }
        }
    }
}
