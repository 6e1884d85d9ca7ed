/*
 * Adjusts recognized speech for insertion between the text before the selection and the text after
 * it. TextGroomer is the abstract entry point, and Create returns the Latin implementation.
 * TextGroomerLatin lowercases the first letter when the preceding text has letters or digits and
 * doesn't end a sentence. It then adds a leading and a trailing space where the neighbouring text
 * would otherwise run into the speech.
 */
using System;
using System.Linq;
using System.Text;

namespace RentaZo.Controls.Dictation
{
  public abstract class TextGroomer
  {
    public abstract string Groom(string pre, string sel, string post, string speech);

    public static TextGroomer Create(string langCode)
    {
      return new TextGroomerLatin();
    }
  }


  public class TextGroomerLatin : TextGroomer
  {
    static char[] tags = new char[] { '▸', '◂', '◉' };
    static char[] quots = new char[] { '\'', '"', '“', '”', '‘', '’', '«', '»' };
    static char[] trailPunct = new char[] { '.', '!', ':', ';', '?', ',' };
    static char[] endPunct = new char[] { '.', '!', '?' };

    public override string Groom(string pre, string sel, string post, string speech)
    {
      string s = speech;
      if (string.IsNullOrEmpty(s))
        return s;

      // Without any letter or digit before the cursor, the speech is treated as the start of the
      // text and keeps its case.
      bool hasText = false;
      foreach (char ch in pre)
        if (char.IsLetterOrDigit(ch))
          hasText = true;

      bool isHead = false;
      // Walks back over spaces to the last non-space character; isHead is true only if that
      // character is ., ! or ?. For example, pre "Done. " sets isHead, so the speech "Next" keeps
      // its capital.
      for (int c = pre.Length - 1; c > 0; c--)
      {
        char ch = pre[c];
        if (ch != ' ')
        {
          if (Array.IndexOf(endPunct, ch) < 0)
            break;
          isHead = true;
          break;
        }
      }

      if (hasText && !isHead)
        if (s.Length > 0)
          s = lowerFirstLetter(s);

      // automatically add space?

      bool isAddSpaceBefore = false;
      // Runs at most once, since every branch breaks. For example, pre "word" with speech "next"
      // gives " next", while pre ending in "(" or speech starting with "," gets no space.
      while (pre.Length > 0)
      {
        if (Array.IndexOf(trailPunct, s[0]) >= 0)
          break;

        char pc = pre[pre.Length - 1];
        if (Array.IndexOf(tags, pc) >= 0 || char.IsWhiteSpace(pc) || pc == '(' || pc == '[' || pc == '/')
          break;

        if (Array.IndexOf(quots, pc) >= 0)
        {
          // A quote at the start of the text or after white space is treated as an opening
          // quote, so no space is added.
          if (pre.Length < 2 || char.IsWhiteSpace(pre[pre.Length - 2]))
            break;

          isAddSpaceBefore = true;
          break;
        }

        isAddSpaceBefore = true;
        break;
      }

      if (isAddSpaceBefore)
        s = " " + s;

      bool isAddSpaceAfter = false;
      // A trailing space is added only when post starts with something other than white space or
      // trailing punctuation. For example, post "end" turns "word" into "word ", while post ",
      // end" leaves it unchanged.
      if (post.Length > 0)
      {
        if (Array.IndexOf(trailPunct, post[0]) < 0)
        {
          if (!char.IsWhiteSpace(post[0]))
            isAddSpaceAfter = true;
        }
      }
      if (isAddSpaceAfter)
        s = s + " ";

      return s;
    }

    /// <summary>
    /// Lowercases only the first letter found and copies any leading non-letters unchanged, so
    /// "(Hello" becomes "(hello".
    /// </summary>
    string lowerFirstLetter(string str)
    {
      StringBuilder buff = new StringBuilder(str.Length);
      int i = 0;
      for (; i < str.Length; i++)
      {
        char ch = str[i];
        if (char.IsLetter(ch))
        {
          buff.Append(char.ToLowerInvariant(ch));
          break;
        }
        else
          buff.Append(ch);
      }
      // Skips the letter already appended in the loop above; if no letter was found, i is already
      // past the end and nothing more is copied.
      i++;
      for (; i < str.Length; i++)
      {
        buff.Append(str[i]);
      }
      return buff.ToString();
    }


  }

}
