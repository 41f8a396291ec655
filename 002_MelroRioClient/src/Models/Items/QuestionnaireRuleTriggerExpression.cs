/*
 * A client trigger expression node that adds three numbered slots, each pairing a part link with a
 * nested trigger expression link, so the triggers can nest into a tree above the server fields.
 */
using System.Reflection;
using MelroRio.Server;

namespace MelroRio.Client.Models.Items
{
    public class QuestionnaireRuleTriggerExpression : Server.QuestionnaireRuleTriggerExpression
    {
        #region Child entities

        public QuestionnairePart FirstPart { get; set; }

        public QuestionnaireRuleTriggerExpression FirstTriggerExpression { get; set; }

        public QuestionnairePart SecondPart { get; set; }

        public QuestionnaireRuleTriggerExpression SecondTriggerExpression { get; set; }

        public QuestionnairePart ThirdPart { get; set; }

        public QuestionnaireRuleTriggerExpression ThirdTriggerExpression { get; set; }

        #endregion

        /// <summary>
        /// Copies by name every public property of ex's runtime type; reference values are shared
        /// with ex rather than cloned.
        /// </summary>
        public QuestionnaireRuleTriggerExpression(Server.QuestionnaireRuleTriggerExpression ex)
        {
            // Copy all properties
            foreach (PropertyInfo pInfo in ex.GetType().GetProperties())
            {
                GetType().GetProperty(pInfo.Name)?.SetValue(this, pInfo.GetValue(ex, null), null);
            }
        }
    }
}
