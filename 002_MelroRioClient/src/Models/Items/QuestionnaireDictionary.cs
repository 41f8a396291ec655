/*
 * A list of id–label pairs, kept in list order, tagged with the id of its dictionary.
 */
using MelroRio.Server;

namespace MelroRio.Client.Models.Items
{
    using System.Collections.Generic;

    public class QuestionnaireDictionary : List<KeyValuePair<long, string>>
    {
        public long DictionaryId { get; set; }
    }
}
