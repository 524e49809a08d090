/*
 * A WPF control translates the text in inputText and shows the result in lbResult. From there the
 * user can copy or clear it, send a selected word to word lookup, or save the pair into a
 * notebook. A translation starts from Ctrl+Enter, the translate menu or an "EntryTrans" bus event,
 * and menuTrans.Selected is set while a request is pending. Saving opens a popup with one label
 * per cached notebook and then reloads the notebook cache. Picking a label posts the word and its
 * translation to the notebook API, and user messages go out as "EventShowToast" events.
 */
using LearnNote.Commom.Controls;

using LearnNote.Commom.Data;
using LearnNote.Commom.Event;
using Newtonsoft.Json.Linq;
using QueryTransPlug.APIResult;
using QueryTransPlug.Commom.Cache;
using QueryTransPlug.Commom.Word;
using QueryTransPlug.Controls;
using QueryTransPlug.Model;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Reflection;
using Nick.WPF.UIControls.Component.Controls;

namespace QueryTransPlug.Views.Trans
{
    /// <summary>
    /// Interaction logic for TranslationView.xaml
    /// </summary>
    public partial class TranslationView : UserControl
    {



        public TranslationView()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because inputText is created there.
            SetupInputTextWrap();
        }

        private void SetupInputTextWrap()
        {

            // Reads the non-public instance field "txtBox" from inputText's runtime type. If no
            // such field exists or it is not a TextBox, the result is null and the input keeps its
            // default behaviour.
            var txtBox = inputText.GetType().GetField("txtBox", BindingFlags.NonPublic | BindingFlags.Instance)
                              ?.GetValue(inputText) as TextBox;
            if (txtBox != null)
            {
                txtBox.TextWrapping = TextWrapping.Wrap;
                // Enter can now insert newlines, and with horizontal scrolling disabled long lines
                // wrap, so a vertical bar appears only when needed.
                txtBox.AcceptsReturn = true;
                txtBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                txtBox.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }

        }
        private void Input_OnCtrlEnterKey()
        {
            StartTranslate();
        }
        private async void  StartTranslate()
        {
            string word = inputText.Text.Trim();
            // The menu stays selected across the await to show that a request is pending. Trimmed
            // input, even an empty string, is still passed to TranslateAsync.
            menuTrans.Selected = true;   
            TransResult result = await TranslationHelper.TranslateAsync(word);
            menuTrans.Selected = false;

            // A null result shows the failure text instead of a Target.
            if(result == null)
            {
                lbResult.Text = "翻译失败,请稍后重试!";
                return;
            }
            lbResult.Text = result.Target;
        }
        
        private void menuTrans_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            StartTranslate();
        }

        private void lbResult_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            string word = lbResult.SelectedText.Trim();
            // Only a non-blank selection is forwarded, trimmed, as the "GotoQueryWord" payload.
            if (word == "")
            {
                return;
            }
            //  进入查词界面
            EventBus.GetInstance().PublishEvent("GotoQueryWord", word);
        }

        private void menuClear_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            inputText.Text = "";
            lbResult.Text = "";
        }

        private void menuCopy_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Copies whatever lbResult holds, which can be the failure text.
            Clipboard.SetText(lbResult.Text);
        }

        private void menuSave_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            List<WordBook> books = DictCache.GetInstance().NoteBooks;
            // With no cached notebooks the popup is never opened.
            if (books == null || books.Count == 0)
            {

                EventBus.GetInstance().PublishEvent("EventShowToast", "未创建任何笔记库");
                return;
            }
           

            PanelUtils.SetChildrenElem<Label>(stackListNote, books.Count, (label) =>
            {
                label.Style = this.FindResource("label_pop_menu") as Style;
                label.Height = 30;

                label.VerticalContentAlignment = VerticalAlignment.Center;
                label.MouseUp += BookLabel_MouseUp;


            });

            // This loop expects stackListNote to hold at least books.Count Label children after
            // SetChildrenElem. Each label's Tag carries its WordBook for BookLabel_MouseUp.
            for (int i = 0; i < books.Count; i++)
            {
                var book = books[i];
                Label label = stackListNote.Children[i] as Label;
                label.Content = book.BookName;
                label.Tag = book;
            }
            popScript.IsOpen = true;
            // The popup shows the list cached before this call, so the reload only affects the
            // next opening.
            RefreshNoteBooks();
        }

        private async void BookLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Label label = sender as Label;
            WordBook book = label.Tag as WordBook;
            popScript.IsOpen = false;

            //  保存单词
            string word = inputText.Text.Trim();
            string trans = lbResult.Text.Trim();
            if (String.IsNullOrEmpty(trans))
            {
                EventBus.GetInstance().PublishEvent("EventShowToast", "无翻译结果");
                return;
            }
            //  自动识别，如果显示是汉语，则对调
            if (RegexEx.IsChineseWord(word))
            {
                word = lbResult.Text.Trim();
                trans = inputText.Text.Trim();
            }
            ApiResult result = await DictCache.GetInstance().NoteItemAPI.AddWordItem(book.BookId, word, "",trans);
            // Any unsuccessful result is reported as already existing. The console line below is
            // reached only on that path, because success returns early.
            if (result.success)
            {
                EventBus.GetInstance().PublishEvent("EventShowToast","已保存");
                return;
            }
            else
            {
                EventBus.GetInstance().PublishEvent("EventShowToast", "已存在");
             
            }
            Console.WriteLine("添加结果=" + result.success);
        }


        private async void RefreshNoteBooks()
        {
            NoteListResponse result = await DictCache.GetInstance().NoteItemAPI.GetBookList();
            // The whole cached list is replaced with listBook from the response.
            DictCache.GetInstance().NoteBooks = result.listBook;
        }



        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // This subscribes on every Loaded event; the bus keeps one registration of the
            // control, however often it is loaded.
            EventBus.GetInstance().ListenEvent("EntryTrans", EntryTrans);
        }
        private void EntryTrans(object obj)
        {
            // The payload is converted with ToString, placed in the input, and translated just as
            // a user request would be.
            this.inputText.Text = obj.ToString();
            StartTranslate();
        }
    
       

     

 

    }
}
