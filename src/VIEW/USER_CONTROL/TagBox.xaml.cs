/*
 * Turns comma-separated text typed into the txtboxTags rich text box into tag chips. Each chip is
 * an InlineUIContainer holding a ContentPresenter whose content is the tag string and whose
 * template is TagTokenTemplate. Typing a comma, pressing Enter, loading the control and calling
 * SetTagsString all end in ReplaceTextWithToken, which swaps the matching Run in the caret's
 * paragraph for a chip. GetTagsString reads the chips back as one comma-terminated string, and the
 * static CTagBoxVM.Delete command removes a chip by its text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;

using VIEWMODELS.VIEWMODEL;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// TagBox.xaml 的互動邏輯
    /// </summary>
    public partial class TagBox : UserControl
    {
        public TagBox()
        {
            InitializeComponent();
            // Any element in this control that raises CTagBoxVM.Delete reaches DeleteToken, which
            // uses the command parameter as the text of the tag to remove.
            this.CommandBindings.Add(new CommandBinding(CTagBoxVM.Delete, DeleteToken));
        }


        // Template的資料定義在Resources
        public DataTemplate TokenTemplate
        {
            // The as cast yields null when the resource is missing or is not a DataTemplate.
            get { return this.Resources["TagTokenTemplate"] as DataTemplate; }
        }

        private void OnTokenTextLoaded(object sender, RoutedEventArgs e)
        {
            //TagBox的初始值
            string tokenString = txtboxTags.CaretPosition.GetTextInRun(LogicalDirection.Backward);
            if ("" != tokenString)
            {
                // Unlike OnTokenTextChanged this does not require a trailing comma, but
                // ReplaceTextWithToken still searches for the token plus a comma, so for initial
                // text "a,b" only "a," becomes a chip and "b" stays as plain text.
                string[] tokens = tokenString.Split(new char[] { ',' });
                foreach (var token in tokens)
                {
                    if ("" != token)
                    {
                        //token還沒有逗號在裡面
                        string inputString = token + ",";
                        ReplaceTextWithToken(inputString, token);
                    }
                }
            }
        }

        private void OnTokenTextPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter turns the text before the caret into a chip without a comma, and marking the
            // key handled keeps the box from inserting a line break.
            if (e.Key == Key.Return)
            {
                CreateTag();
                e.Handled = true;
            }
        }

        private void OnTokenTextChanged(object sender, TextChangedEventArgs e)
        {
            string tokenString = txtboxTags.CaretPosition.GetTextInRun(LogicalDirection.Backward);
            // Acts only once the run text before the caret ends with a comma; for "red,blue," the
            // split gives "red", "blue" and a trailing empty entry that is skipped.
            if (tokenString.EndsWith(","))
            {
                //輸入的時候會有多個逗號在TagBox內
                //如果直接製作token的話token會多逗號顯示
                //反應到token上就會出現強制的"分行"
                //token後面會接一個""的token(token內容沒有逗號，但不可用)
                //因此要一個token一個token分開製作
                string[] tokens = tokenString.Split(new char[] { ',' });
                foreach (var token in tokens)
                {
                    if ("" != token)
                    {
                        //token還沒有逗號在裡面
                        string inputString = token + ",";
                        ReplaceTextWithToken(inputString, token);
                    }
                }
            }
        }

        private void ReplaceTextWithToken(string inputText, object token)
        {
            // Unhooked so that the inline edits below do not re-run OnTokenTextChanged while the
            // paragraph is being changed.
            txtboxTags.TextChanged -= OnTokenTextChanged;

            var paragraph = txtboxTags.CaretPosition.Paragraph;
            // Only the first Run whose text contains inputText is replaced; if no Run in the
            // caret's paragraph contains it, nothing changes.
            var textRun = paragraph.Inlines.FirstOrDefault(inline => inline is Run && ((Run)inline).Text.Contains(inputText)) as Run;
            if (textRun != null)
            {
                var tokenContainer = CreateTokenContainer(inputText, token);
                paragraph.Inlines.InsertBefore(textRun, tokenContainer);
                if (textRun.Text == inputText)
                {
                    paragraph.Inlines.Remove(textRun);
                }
                else
                {
                    // Example: for a Run "abc,de" and inputText "abc," the index is 0 + 4 = 4, so
                    // the new Run holds "de"; only the text after the match is kept, placed after
                    // the chip.
                    int index = textRun.Text.IndexOf(inputText) + inputText.Length;
                    Run runOfRestText = new Run(textRun.Text.Substring(index));
                    paragraph.Inlines.InsertAfter(textRun, runOfRestText);
                    paragraph.Inlines.Remove(textRun);
                }
            }
            // Re-attached on every path, including when no Run matched.
            txtboxTags.TextChanged += OnTokenTextChanged;
        }

        private InlineUIContainer CreateTokenContainer(string inputText, object token)
        {
            ContentPresenter presenter = new ContentPresenter()
            {
                Content = token,
                ContentTemplate = TokenTemplate
            };

            // TextBottom lines the chip's bottom up with the bottom of the surrounding text.
            return new InlineUIContainer(presenter)
            {
                BaselineAlignment = BaselineAlignment.TextBottom,
            };
        }

        // Command綁定，刪除Child為ContentPresenter的Inline
        private void DeleteToken(object sender, ExecutedRoutedEventArgs e)
        {
            var paragraph = txtboxTags.CaretPosition.Paragraph;
            Inline inlineToDelete = null;

            //find the Child ContentPresenter
            foreach (var inline in paraTags.Inlines)
            {
                InlineUIContainer container = inline as InlineUIContainer;
                if (container != null)
                {
                    ContentPresenter presenter = container.Child as ContentPresenter;
                    // Chips are matched by comparing the parameter and the chip's content as
                    // strings, so when tags repeat only the first chip with equal text is removed.
                    if (e.Parameter as string == presenter.Content as string)
                    {
                        inlineToDelete = container;
                        break;
                    }
                }
            }
            if (inlineToDelete != null)
            {
                paragraph.Inlines.Remove(inlineToDelete);
            }
        }

        public string GetTagsString()
        {
            //沒有逗號的部分
            CreateTag();
            string result = "";

            foreach (var inline in txtboxTags.CaretPosition.Paragraph.Inlines)
            {
                InlineUIContainer container = inline as InlineUIContainer;

                if (container != null)
                {
                    // Every chip adds its text and a comma, so chips "a" and "b" give "a,b,", and
                    // no chips give an empty string; plain text runs between chips are ignored.
                    result += ((container.Child as ContentPresenter).Content as string) + ",";
                }
            }
            return result;
        }

        /// <summary>
        /// Only comma-terminated pieces become chips: "a,b,c" adds "a," and "b," and then stops
        /// because "c" has no comma, so "c" is never inserted.
        /// </summary>
        public void SetTagsString(string inputText)
        {
            while (!string.IsNullOrEmpty(inputText))
            {
                int index = inputText.IndexOf(",");
                if (index < 0)
                {
                    return;
                }
                //現在正在製作的token內容
                string tokenText = inputText.Substring(0, index + 1);
                // Each piece is inserted at the caret, the caret moves to the end of the document,
                // and OnTokenTextChanged is called directly with null event args, which it does
                // not read, to convert the piece.
                txtboxTags.CaretPosition.InsertTextInRun(tokenText);
                txtboxTags.CaretPosition = txtboxTags.CaretPosition.DocumentEnd;
                OnTokenTextChanged(this, null);
                //目前input為空則停止執行
                if (index + 1 == inputText.Length)
                {
                    return;
                }
                // Drops the processed piece and its comma; for example "a,b," becomes "b," after
                // the first pass.
                inputText = inputText.Substring(index + 1, inputText.Length - index - 1);
            }
        }

        private void CreateTag()
        {
            // Unlike the comma path, the whole text before the caret is passed with no added
            // comma, so the search text and the chip content are both the raw typed text.
            string tokenString = txtboxTags.CaretPosition.GetTextInRun(LogicalDirection.Backward);
            if (!string.IsNullOrEmpty(tokenString))
            {
                ReplaceTextWithToken(tokenString, tokenString);
            }
        }
    }

    /// <summary>
    /// Exposes only the static Delete command that TagBox binds in its constructor; one
    /// RoutedCommand instance is shared by every TagBox.
    /// </summary>
    public class CTagBoxVM : ViewModel
    {
        private static RoutedCommand _deleteCommand = new RoutedCommand();
        public static RoutedCommand Delete
        {
            get { return _deleteCommand; }
        }
    }
}
