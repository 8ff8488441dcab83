/*
 * Shows the words of a spell checker custom dictionary in the mmWords text box, one per line, and
 * tracks whether that text has changed. When the control loads, LoadWords fills the box from
 * Dictionary and then focuses it. Each TextChanged event sets IsModified, which NeedSave reports.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraSpellChecker;
using DevExpress.AgSpellChecker;
namespace DevExpress.AgSpellChecker.Forms {
    public partial class CustomDictionaryControl : UserControl {
        private AgSpellChecker spellChecker;
        private SpellCheckerCustomDictionary dictionary;
        private bool isModified;

        public CustomDictionaryControl() {
            InitializeComponent();
        }
        public CustomDictionaryControl(AgSpellChecker spellChecker, SpellCheckerCustomDictionary dictionary) {
            this.spellChecker = spellChecker;
            this.dictionary = dictionary;
            InitializeComponent();
        }

        void UserControl_Loaded(object sender, RoutedEventArgs e) {
            LoadWords();
            mmWords.Focus();
        }

        public SpellCheckerCustomDictionary Dictionary { get { return dictionary; } }
        public virtual bool IsModified {
            get { return isModified; }
            set { isModified = value; }
        }
        protected virtual void LoadWords() {
            mmWords.Text = string.Empty;
            // With zero words the box stays empty.
            if (Dictionary.WordCount > 0) {
                // Every word but the last gets a CRLF suffix, and the last is appended bare, so
                // words a, b, c give "a\r\nb\r\nc" with no trailing line break.
                for (int i = 0; i < Dictionary.WordCount - 1; i++)
                    mmWords.Text += Dictionary[i] + "\r\n";
                mmWords.Text += Dictionary[Dictionary.WordCount - 1];
            }
        }
        protected virtual  void OnLoad() {
            LoadWords();
        }
        public virtual bool NeedSave() {
            return IsModified;
        }

        /// <summary>
        /// Any edit to the word list marks the control as modified.
        /// </summary>
        private void mmWords_TextChanged(object sender, TextChangedEventArgs e) {
            IsModified = true;
        }
    }
}
