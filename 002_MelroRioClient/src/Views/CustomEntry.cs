/*
 * An Entry subclass whose constructor adds nothing, so it behaves as a plain Entry.
 */
namespace MelroRio.Client.Views
{
    public class CustomEntry : Entry
    {
        public CustomEntry()
        {
            
        }
    }
}
