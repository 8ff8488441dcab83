namespace DevExpress.XtraPrinting {
	// How a document is written as MHT: the HTML part's character set and the page title.
	public class MhtExportOptions {
		private string characterSet;
		private string title;
		public MhtExportOptions(string characterSet, string title) {
			this.characterSet = characterSet;
			this.title = title;
		}
		public string CharacterSet {
			get { return characterSet; }
			set { characterSet = value; }
		}
		public string Title {
			get { return title; }
			set { title = value; }
		}
	}
}
