/*
 * A client-side questionnaire rule that adds links to its part, trigger expression, calculation
 * expression and dictionary on top of the server rule's fields.
 */
using System.Collections.Generic;
using System.Reflection;
using MelroRio.Server;

namespace MelroRio.Client.Models.Items
{
    public class QuestionnaireRule : Server.QuestionnaireRule
    {
        #region Child entities

        public QuestionnairePart Part { get; set; }

        public QuestionnaireRuleTriggerExpression TriggerExpression { get; set; }

        public QuestionnaireRuleCalculationExpression CalculationExpression { get; set; }

        public QuestionnaireDictionary Dictionary { get; set; }

        #endregion

        /// <summary>
        /// Copies each public property of r's runtime type onto this object by name, as a shallow
        /// copy; when r is already a client rule, its child links are copied too.
        /// </summary>
        public QuestionnaireRule(Server.QuestionnaireRule r)
        {
            // Copy all properties
            foreach (PropertyInfo pInfo in r.GetType().GetProperties())
            {
                GetType().GetProperty(pInfo.Name)?.SetValue(this, pInfo.GetValue(r, null), null);
            }
        }
    }
}
