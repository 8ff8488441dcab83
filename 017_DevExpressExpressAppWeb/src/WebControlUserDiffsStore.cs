/*
 * Persists user setting differences as XML strings in a key-value storage, by default the shared
 * session-and-cookies instance. SaveDiffs serializes the nodes and saves them under the key.
 * LoadDiffs loads that string and parses it back.
 */
using System.Web;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web {
    public class WebControlUserDiffsStore : IUserDiffsStore {
        private IKeyValueStorage storage;
        public WebControlUserDiffsStore() {
            this.storage = SessionAndCookiesKeyValueStorage.Instance;
        }
        public WebControlUserDiffsStore(IKeyValueStorage storage) {
            // Only this constructor checks for null; the default one takes the shared instance
            // instead.
            Guard.ArgumentNotNull(storage, "storage");
            this.storage = storage;
        }
        public IKeyValueStorage Storage {
            get { return storage; }
        }
        public DictionaryNode LoadDiffs(string key) {
            DictionaryNode rootNode = null;
            string xml = Storage.Load(key);
            if(!string.IsNullOrEmpty(xml)) {
                try {
                    DictionaryXmlReader reader = new DictionaryXmlReader();
                    rootNode = reader.ReadFromString(xml);
                } catch { }
            }
            return rootNode;
        }
        public void SaveDiffs(string key, DictionaryNode diffs) {
            DictionaryXmlWriter writer = new DictionaryXmlWriter();
            string xml = writer.GetCurrentAspectXml(diffs);
            Storage.Save(key, xml);
        }
    }
}
