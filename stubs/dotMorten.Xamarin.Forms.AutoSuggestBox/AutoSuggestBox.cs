// Stand-in for dotMorten.Xamarin.Forms.AutoSuggestBox (not served by NuGet here): a text box with
// a list of suggestions, raising the events that the phone app handles.
using System.Collections;

namespace dotMorten.Xamarin.Forms
{
    using global::Xamarin.Forms;

    public enum AutoSuggestionBoxTextChangeReason { UserInput, ProgrammaticChange, SuggestionChosen }

    public class AutoSuggestBoxTextChangedEventArgs : System.EventArgs
    {
        internal AutoSuggestBoxTextChangedEventArgs(AutoSuggestionBoxTextChangeReason reason) { Reason = reason; }
        public AutoSuggestionBoxTextChangeReason Reason { get; }
    }

    public class AutoSuggestBoxSuggestionChosenEventArgs : System.EventArgs
    {
        internal AutoSuggestBoxSuggestionChosenEventArgs(object selectedItem) { SelectedItem = selectedItem; }
        public object SelectedItem { get; }
    }

    public class AutoSuggestBoxQuerySubmittedEventArgs : System.EventArgs
    {
        internal AutoSuggestBoxQuerySubmittedEventArgs(string queryText, object chosenSuggestion)
        {
            QueryText = queryText;
            ChosenSuggestion = chosenSuggestion;
        }
        public string QueryText { get; }
        public object ChosenSuggestion { get; }
    }

    public delegate void AutoSuggestBoxEventHandler<TArgs>(AutoSuggestBox sender, TArgs args);

    public class AutoSuggestBox : View
    {
        string _text = "";
        AutoSuggestionBoxTextChangeReason _reason = AutoSuggestionBoxTextChangeReason.ProgrammaticChange;

        public string PlaceholderText { get; set; }
        public Color PlaceholderTextColor { get; set; }
        public Color TextColor { get; set; }
        public bool UpdateTextOnSelect { get; set; } = true;
        public IList ItemsSource { get; set; }
        public bool IsSuggestionListOpen { get; set; }

        public event AutoSuggestBoxEventHandler<AutoSuggestBoxTextChangedEventArgs> TextChanged;
        public event AutoSuggestBoxEventHandler<AutoSuggestBoxSuggestionChosenEventArgs> SuggestionChosen;
        public event AutoSuggestBoxEventHandler<AutoSuggestBoxQuerySubmittedEventArgs> QuerySubmitted;

        /// <summary>
        /// Text is a plain property in this stub, not a bindable one as in the library, so a data
        /// binding on it has no effect; a change of value raises TextChanged with the reason that
        /// Type or Choose set just before, otherwise ProgrammaticChange.
        /// </summary>
        public string Text
        {
            get => _text;
            set
            {
                if (_text == value)
                    return;
                _text = value;
                var reason = _reason;
                _reason = AutoSuggestionBoxTextChangeReason.ProgrammaticChange;
                TextChanged?.Invoke(this, new AutoSuggestBoxTextChangedEventArgs(reason));
            }
        }

        /// <summary>
        /// What the keyboard does: the user types the text.
        /// </summary>
        public void Type(string text)
        {
            _reason = AutoSuggestionBoxTextChangeReason.UserInput;
            Text = text;
        }

        /// <summary>
        /// What a tap on a suggestion does: it is put in the box, chosen and submitted.
        /// </summary>
        public void Choose(object suggestion)
        {
            if (UpdateTextOnSelect)
            {
                _reason = AutoSuggestionBoxTextChangeReason.SuggestionChosen;
                Text = suggestion?.ToString();
            }
            IsSuggestionListOpen = false;
            SuggestionChosen?.Invoke(this, new AutoSuggestBoxSuggestionChosenEventArgs(suggestion));
            QuerySubmitted?.Invoke(this, new AutoSuggestBoxQuerySubmittedEventArgs(Text, suggestion));
        }
    }
}
