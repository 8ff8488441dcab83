/*
 * Builds a panel with the unknown word in bold, a list of the suggestion strings, and four
 * buttons, each bound to one SpellCheckOperation. Clicking any button writes the operation, the
 * selected suggestion and Handled into the event args given to the constructor, then raises
 * Answered.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgCore;
using DevExpress.XtraSpellChecker;

namespace DevExpress.AgRichEdit.Extensions.Forms {
    /// <summary>
    /// The user's answer to one word not in the dictionaries: shows the word and its suggestions;
    /// Change (to the chosen suggestion), Ignore, Add (to the custom dictionary) or Cancel sets the
    /// operation the check applies, and raises Answered.
    /// </summary>
    public class SpellingControl : UserControl {
        readonly NotInDictionaryWordFoundEventArgs args;
        readonly ListBox suggestions = new ListBox { Height = 100, Margin = new Thickness(4) };
        public event EventHandler Answered;

        public SpellingControl(NotInDictionaryWordFoundEventArgs args) {
            this.args = args;
            foreach (SuggestionBase suggestion in args.Suggestions)
                suggestions.Items.Add(suggestion.Suggestion);
            // With no suggestions nothing is selected, so Answer leaves args.Suggestion unchanged.
            if (suggestions.Items.Count > 0)
                suggestions.SelectedIndex = 0;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(CreateButton("Change", SpellCheckOperation.Change));
            buttons.Children.Add(CreateButton("Ignore", SpellCheckOperation.Ignore));
            buttons.Children.Add(CreateButton("Add", SpellCheckOperation.AddToDictionary));
            buttons.Children.Add(CreateButton("Cancel", SpellCheckOperation.Cancel));
            StackPanel panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = args.Word, FontWeight = FontWeights.Bold, Margin = new Thickness(4) });
            panel.Children.Add(suggestions);
            panel.Children.Add(buttons);
            Content = panel;
        }

        AgButton CreateButton(string caption, SpellCheckOperation operation) {
            AgButton button = new AgButton { Content = caption, Margin = new Thickness(4, 0, 4, 4) };
            // The lambda captures each button's own operation value.
            button.Click += (s, e) => Answer(operation);
            return button;
        }

        void Answer(SpellCheckOperation operation) {
            args.Result = operation;
            // The selected suggestion is copied for every operation, not only Change, whenever an
            // entry is selected.
            if (suggestions.SelectedItem != null)
                args.Suggestion = (string)suggestions.SelectedItem;
            args.Handled = true;
            if (Answered != null)
                Answered(this, EventArgs.Empty);
        }
    }
}
