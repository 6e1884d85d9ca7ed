using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// Interaction logic for RegexTestingGround.xaml
    /// </summary>
    public partial class RegexTestingGround : RichTextBox
    {
        public RegexTestingGround()
        {
            TextChanged += BindableRichTextBox_TextChanged;
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(nameof(Text), typeof(string), typeof(RegexTestingGround),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty HighlightColorProperty = DependencyProperty.Register(
            nameof(HighlightColor), typeof(Brush), typeof(RegexTestingGround),
            new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(177, 193, 205))));
        
        public static readonly DependencyProperty InlinesProperty =
            DependencyProperty.Register(nameof(Inlines), typeof(List<Inline>), typeof(RegexTestingGround),
                new FrameworkPropertyMetadata(new List<Inline>(), OnInlinesChanged));

        private bool preventTextChanging;
        private bool isTextChanging;
        
        public List<Inline> Inlines
        {
            get => (List<Inline>) GetValue(InlinesProperty);
            set => SetValue(InlinesProperty, value);
        }

        private static void OnInlinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as RegexTestingGround;
            try
            {
                instance.preventTextChanging = true;
                instance.Document.Blocks.Clear();
            }
            finally
            {
                instance.preventTextChanging = false;
            }

            var paragraph = new Paragraph();
            paragraph.Inlines.AddRange((e.NewValue as List<Inline>)!);
            instance.Document.Blocks.Add(paragraph);
        }

        public Brush HighlightColor
        {
            get => (Brush)GetValue(HighlightColorProperty);
            set => SetValue(HighlightColorProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private void BindableRichTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isTextChanging || preventTextChanging)
                return;

            try
            {
                isTextChanging = true;
                StoreText();
            }
            finally
            {
                isTextChanging = false;
            }
        }

        private void StoreText()
        {
            var caret = GetCaretPosition();

            var text = Text;
            var newText = new TextRange(Document.ContentStart, Document.ContentEnd).Text;
            if (newText.EndsWith("\r\n"))
            {
                newText = newText.Remove(newText.Length - 2); // removing a final carriage return
            }

            if (text == newText)
                return;

            Text = newText;
            if (Text == newText && !string.IsNullOrEmpty(newText))
            {
                try
                {
                    if (Text.EndsWith("\r\n") && caret == Text.Length)
                    {
                        CaretPosition = Document.ContentEnd;
                    }
                    else
                    {
                        SetCaretPosition(caret);
                    }
                }
                catch
                {
                    CaretPosition = Document.ContentStart.DocumentEnd;
                }
            }
            else
                CaretPosition = Document.ContentStart.DocumentEnd;
        }

        private int GetCaretPosition()
        {
            var para = Document.Blocks.FirstBlock as Paragraph;
            if (para is null)
                return 0;

            TextRange tr = new TextRange(para.ContentStart, CaretPosition);
            return tr.Text.Length;
        }

        private void SetCaretPosition(int pos)
        {
            var para = Document.Blocks.FirstBlock as Paragraph;
            var caret = para.ContentStart;

            int p = 0;
            foreach (var i in para.Inlines)
            {
                int length = (i as Run)?.Text.Length ?? 1;

                if (p <= pos)
                    if(p + length > pos)
                    {
                        caret = i.ContentStart.GetPositionAtOffset(pos - p);
                    }
                    else if (p + length == pos)
                    {
                        caret = i.ElementEnd;
                    }
                
                p += length;
            }
            
            Selection.Select(caret, caret);
        }
    }
}
