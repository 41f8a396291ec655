/*
 * A client calculation expression node. Beside the server fields it holds three numbered slots,
 * each with a part link and a nested calculation expression link, so the expressions can nest into
 * a tree.
 */
using System.Reflection;
using MelroRio.Server;

namespace MelroRio.Client.Models.Items
{
    public class QuestionnaireRuleCalculationExpression : Server.QuestionnaireRuleCalculationExpression
    {
        #region Child entities

        public QuestionnairePart FirstPart { get; set; }

        public QuestionnaireRuleCalculationExpression FirstCalculationExpression { get; set; }

        public QuestionnairePart SecondPart { get; set; }

        public QuestionnaireRuleCalculationExpression SecondCalculationExpression { get; set; }

        public QuestionnairePart ThirdPart { get; set; }

        public QuestionnaireRuleCalculationExpression ThirdCalculationExpression { get; set; }

        #endregion

        /// <summary>
        /// A shallow, name-based copy of every public property of ex's runtime type; nested nodes
        /// are shared, not cloned, when ex already carries them.
        /// </summary>
        public QuestionnaireRuleCalculationExpression(Server.QuestionnaireRuleCalculationExpression ex)
        {
            // Copy all properties
            foreach (PropertyInfo pInfo in ex.GetType().GetProperties())
            {
                GetType().GetProperty(pInfo.Name)?.SetValue(this, pInfo.GetValue(ex, null), null);
            }
        }
    }
}
