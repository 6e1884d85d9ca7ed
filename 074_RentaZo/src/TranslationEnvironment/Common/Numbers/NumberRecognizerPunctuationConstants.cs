using System;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public static class NumberRecognizerPunctuationConstants
    {
        public static readonly char[] PreNumberSymbols =
            {
                '¥', // Yen sign
                '￥', // Fullwidth yen sign
                '€', // Euro sign
                '£', // Pound sign
                '$', // Dollar sign
                '§', // Section symbol
            };

        public static readonly char[] SignChars =
            {
                '-', // Hypen-minus
                '+', // Plus sign
                '‐', // Hyphen
                '‑', // Non-breaking hyphen
                '‒', // Figure dash
                '–', // En dash
                '—', // Em dash
                '−', // mathematical minus
                '±', // plus/minus
                '﹣', //Small hyphen-minus
                '－', // Fullwidth hyphen-minus
            };
        public static readonly char[] NegativeSigns =
        {
                '-', // Hypen-minus
                '‐', // Hyphen
                '‑', // Non-breaking hyphen
                '‒', // Figure dash
                '–', // En dash
                '—', // Em dash
                '−', // mathematical minus
                '﹣', //Small hyphen-minus
                '－', // Fullwidth hyphen-minus
        };

        public static readonly char[] PrePunctuation =
            {
                // Punctuation characters
                ' ', // Spaces
                '#', // Number sign
                '"', // Quotation mark
                '\'', // Single closing quotation mark/apostrophe
                '/', // Slash, solidus
                '(', // Left parenthesis
                ')', // Right parenthesis
                '{', // Left curly bracket
                '[', // Left bracket
                '-', // Hypen-minus
                '=', // Equals sign
                '≠', // Not equal
                '≈', // Approximately
                '≡', // Identical to
                '<', // Left-pointing angle bracket
                '>', // Right-pointing angle bracket
                '≥', // Greater-than or equal to
                '≤', // Less-than or equal to 
                '∼','~', '≅', '≲', '≳', // Similar or equals math symbols
                ':', '：', '.', '…', '—', '―', '‘','’',	'‚', '“', '”', '„', '‟', '‵', '‶', '¡',
                '¿', '«', '»', '〈', '《', '「', '『', '【', '〔', '〖',	'〘',	'〚',	'〝', '〞', '〟', '〃',
                '〰', '〜', '﹙', '﹜', '﹞', '＂', '＇', '＇', '［', '｛', '｟', '｢',

                // Unicode control directional indicators
                '\u200E', // LTR
                '\u200F', // RTL

                'x', 'X' // Conjunction for dimensions
            };

        public static readonly char[] PostPunctuation =
            {
                // Punctuation characters
                ' ', // Spaces
                '.', // Full stop, period
                '?', // Question mark
                '!', // Exclamation mark
                ':', // Colon
                ',', // Comma
                ';', // Semicolon
                '-', // Hypen-minus
                '=', // Equals sign
                '"', // Quotation mark
                '\'', // Single closing quotation mark/apostrophe
                '/', // Slash, solidus
                ')', // Right parenthesis
                '(', // Left parenthesis
                '}', // Right curly bracket
                ']', // Right bracket
                '‐', // Hyphen
                '‒', // Figure dash
                '–', // En dash
                '—', // Em dash
                '―', // Horizontal bar
                '‘','’',	'‚', '“', '”', '„', '‟',
                '…', '\u2032', '\u2033', '‼', '‽', '⁇', '⁈', '⁉',
                '«', '»',
                '。', '、', '〉', '》', '」', '』', '】', '〕', '〗',	'〙',	'〛',	'〝', '〞', '〟', '〃',
                '〰', '〜', '﹐', '﹑', '﹒', '﹔', '﹕', '﹖', '﹗', '﹘', '﹚', '﹛', '﹝', '！', '＂', '＇',
                '）', '，', '．', '？', '］', '｝', '｠', '｡', '｣', '､',

                // Unicode control directional indicators
                '\u200E', // LTR
                '\u200F', // RTL

                '\u060C', // Arabic comma
                'x', 'X' // Conjunction for dimensions
            };

        public static readonly char[] EntityCharacters =
            {
                '\\',
                '/',
                '.',
                ',',
                '×',
                '±',
                '*',
                '<',
                '>',
                '{',
                '}',
                '[',
                ']',
                '+'
            };

        public static readonly char[] ClosingCharacters =
            {
                '.',
                ','
            };
        // The letters of the scripts written without spaces between words, as the body of a regex character class:
        // Thai, Lao, Myanmar, Khmer, Hiragana and Katakana, CJK ideographs (extension A, unified, compatibility).
        public static readonly string NonSpacingLanguageCharacters = "\u0E00-\u0EFF\u1000-\u109F\u1780-\u17FF\u3040-\u30FF\u3400-\u4DBF\u4E00-\u9FFF\uF900-\uFAFF";
    }
}
