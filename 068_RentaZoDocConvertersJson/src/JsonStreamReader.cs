using System;
using System.IO;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Json
{
    /// <summary>
    /// An implementation of the <see cref="IDisposable"/> interface. Pass it a stream or a file path and it will dispose of the underlying stream and reader when it goes out of context.
    /// </summary>
    public class JsonStreamReader : IDisposable
    {
        /// <summary>
        /// The encapsulated stream.
        /// </summary>
        private Stream str;

        /// <summary>
        /// The encapsulated reader.
        /// </summary>
        private StreamReader reader;

        /// <summary>
        /// True if the first character has already been passed from the reader.
        /// </summary>
        private bool firstCharacterPassed;

        /// <summary>
        /// True if the first character has already been passed from the reader.
        /// </summary>
        public bool FirstCharacterPassed => firstCharacterPassed;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonStreamReader"/> class.
        /// </summary>
        /// <param name="s">The stream to read from.</param>
        public JsonStreamReader(Stream s)
        {
            str = s;
            // This reader detects the encoding from a byte order mark and otherwise uses the
            // reader's default, since no encoding can be passed with a stream.
            reader = new StreamReader(str);
            firstCharacterPassed = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonStreamReader"/> class.
        /// </summary>
        /// <param name="filePath">File path of the file to read.</param>
        /// <param name="enc">Encoding to use, or null to use the default.</param>
        public JsonStreamReader(string filePath, Encoding enc = null)
        {
            // Open the file
            str = DocConverterFileSystem.Default.File.OpenRead(filePath);
            
            // When an encoding is given, byte order mark detection is switched off, so the stated
            // encoding is used even if the file starts with a mark for another one.
            reader = enc == null ? new StreamReader(str) : new StreamReader(str, enc, false);

            firstCharacterPassed = false;
        }

        /// <summary>
        /// Gets a value indicating whether the current stream position is at the end of the stream.
        /// </summary>
        /// <value><c>true</c> if the current stream position is at the end of the stream; otherwise, <see langword="false"/>.</value>
        public bool EndOfStream => reader.EndOfStream;

        /// <summary>
        /// Reads the next character without changing the state of the reader or the character source. Returns the next available character and does not advance the byte or character position.
        /// </summary>
        /// <returns>An integer representing the next character to be read, or -1 if there are no characters to be read or if the stream does not support seeking.</returns>
        public int Peek()
        {
            // Peek does not set the first-character flag, so peeking alone still counts as not
            // having started reading.
            return reader.Peek();
        }

        /// <summary>
        /// Reads the next character from the input stream and advances the character position by one character.
        /// </summary>
        /// <returns>The next character from the input stream represented as an <see cref="int"/> object, or -1 if no more characters are available.</returns>
        public int Read()
        {
            // The flag only ever goes from false to true, so it records whether any character has
            // been consumed since construction.
            if (!firstCharacterPassed)
            {
                firstCharacterPassed = true;
            }

            return reader.Read();
        }

        /// <summary>
        /// IDisposable.
        /// </summary>
        public void Dispose()
        {
            // The reader is disposed before the stream, and the stream is disposed even when it
            // was handed in by the caller, so the caller must not use it afterwards.
            reader.Dispose();
            str.Dispose();
        }
    }
}
