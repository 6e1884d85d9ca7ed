/*
 * Scans a DTD file once, character by character, and records the element names declared with
 * <!ELEMENT and the attribute names declared with <!ATTLIST, without building a full DTD model.
 * The constructor does all the work. It opens the file through the shared file system and slides a
 * nine-character window over the text to spot the two keywords. When a keyword matches, inline
 * scanners consume the rest of that declaration before the window resumes. Two static predicates
 * decide which characters may start or continue a name. FoundTagNames, GetTagAttributes and
 * SuccessfulParse only read the tag list and the success flag that the constructor filled.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;


namespace RentaZo.DocConverters.XML
{
    /// <summary>
    // a class to process and store DTD data
    /// </summary>
    public class DtdProcessor
    {

        #region class variables

        /// <summary>
        /// A list of tags found by the conversion process
        /// </summary>
        private List<XmlTag_v2> taglist;

        /// <summary>
        /// File access goes through this abstraction rather than through System.IO directly. The
        /// constructor sets it from DocConverterFileSystem.Default, so the DTD is opened from
        /// whatever file system that default supplies.
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// determines if the process was succesful or not
        /// </summary>
        private bool successfulProcess = true;

        #endregion class variables

        #region public properties

        /// <summary>
        /// creates a string list of the found tag names
        /// </summary>
        public string[] FoundTagNames
        {
            // Builds a fresh array on every read, in the order the tags were added during the
            // scan. Names are not deduplicated, because ELEMENT and ATTLIST declarations each add
            // their own entry. A DTD declaring <!ELEMENT TEI ...> and <!ATTLIST TEI n CDATA
            // #IMPLIED> yields [TEI, TEI], so callers that need distinct names must filter them.
            get
            {
                // Sized to taglist.Count so that slot x holds the name of taglist[x]; a DTD
                // without declarations gives a zero-length array rather than null.
                string[] names = new string[taglist.Count];
                // Indexes both collections with the same counter, which keeps the array in the
                // list's order.
                for (int x = 0; x < taglist.Count; x++)
                {
                    // Only the name is copied; the attributes held by each tag object are reached
                    // through GetTagAttributes instead.
                    names[x] = taglist[x].Name;
                }
                // The caller owns the returned array, so changing it does not touch the stored
                // tags.
                return names;
            }
        }
        #endregion public properties

        #region contructors

        /// <summary>
        /// processes the Dtd for the specified path
        /// </summary>
        /// <param name="dtdpath"><a dtd file path/param>
        public DtdProcessor(string dtdpath)
        {
            // Assigned before the reader helper below runs, because that local function uses this
            // field to open the file.
            fileSystem = DocConverterFileSystem.Default;

            // Turns an I/O failure while opening into a UserException that carries a message key,
            // so callers see a user-facing error instead of the raw exception. Only IOException
            // and its subclasses, such as FileNotFoundException, are translated. Other exceptions
            // from OpenRead, for example UnauthorizedAccessException, pass through unchanged.
            StreamReader GetStreamReaderForDtd(string path)
            {
                try
                {
                    // The StreamReader wraps the opened stream and disposes it along with itself.
                    // The using block below therefore releases the file whether the scan finishes
                    // or throws.
                    return new(fileSystem.File.OpenRead(path));
                }
                catch (IOException)
                {
                    // Only a message key is passed, so the text the user sees comes from
                    // ExceptionMessageSources.Default.
                    throw new UserException(ExceptionMessageSources.Default, "XmlFilterComfiguration.DtdProcessor.FileCantOpen");
                }
            }

            // All parsing happens inside this block while the file is open. Once it ends, the
            // object keeps only the collected tags and the success flag.
            using (StreamReader dtdReader = GetStreamReaderForDtd(dtdpath))
            {
                // Created fresh for each instance, so the list is non-null after construction even
                // when the file is empty.
                taglist = new List<XmlTag_v2>();
                // A sliding window over the most recent characters read outside a declaration.
                // Nine is the length of both "<!ELEMENT" and "<!ATTLIST", so a full window that
                // contains either keyword is exactly that keyword.
                var index = new System.Text.StringBuilder(9);

                // Prefills the window with up to nine characters. A file shorter than that leaves
                // the reader at end of stream, so the main loop never runs, the tag list stays
                // empty and SuccessfulParse stays true.
                for (int i = 0; i < 9 && !dtdReader.EndOfStream; i++)
                {
                    // Each cast character fills one window slot. The window is only compared
                    // against ASCII keywords, so any other text simply passes through it.
                    index.Append((char)dtdReader.Read());
                }
                // In each pass the window is tested for a keyword, a matched declaration consumes
                // its characters directly from the reader, and then the window shifts by one
                // character. EndOfStream is checked before the test, so the window that ends with
                // the very last character of the file is never tested.
                while (!dtdReader.EndOfStream)
                {
                    //ELEMENT
                    if (index.ToString().IndexOf("<!ELEMENT") >= 0)
                    {
                        // The character right after the keyword is read straight from the reader.
                        // Declaration characters never enter the window, so the window still holds
                        // "<!ELEMENT" until the shift at the end of this pass. The loop condition
                        // guarantees that at least one character is available here.
                        char readchar = (char)dtdReader.Read();
                        // Skips the whitespace between the keyword and the name. If the file ends
                        // during the skip, readchar keeps the last character read, the name loop
                        // below does not start, and the name stays empty.
                        while (char.IsWhiteSpace(readchar) && !dtdReader.EndOfStream)
                        {
                            readchar = (char)dtdReader.Read();
                        }

                        // The name is built one character at a time. containsColon records whether
                        // a colon was already accepted, so that IsValidInsideNameChar can refuse a
                        // second one: a:b:c stops after a:b.
                        string name = "";
                        bool containsColon = false;

                        // Accepts name characters until whitespace, an invalid character or end of
                        // stream. An invalid first character marks the scan failed and leaves the
                        // name empty, while an invalid later character only ends the name. For
                        // <!ELEMENT p(#PCDATA)> the name is p, because '(' fails the inside test
                        // and stays in readchar for the skip below.
                        while (!char.IsWhiteSpace(readchar) && !dtdReader.EndOfStream)
                        {
                            if (name.Length == 0)
                            {
                                // A colon, digit, hyphen or period cannot start a name, since
                                // IsValidStartingNameChar has no range covering them.
                                if (!IsValidStartingNameChar(readchar))
                                {
                                    // The failure is recorded but parsing continues. The rest of
                                    // the declaration is still skipped up to '>', and nothing is
                                    // added because the name is empty.
                                    successfulProcess = false;
                                    break;
                                }
                            }
                            else //name.Length > 0
                            {
                                // This break leaves successfulProcess alone, so a name cut short
                                // by a character such as '(' or '>' counts as a normal end.
                                if (!IsValidInsideNameChar(readchar, containsColon))
                                {
                                    break;
                                }
                            }
                            // A character is appended only after passing its test, so the
                            // character that ended the loop is never part of the name.
                            name += readchar.ToString();
                            if (readchar == ':')
                            {
                                // Set after the first colon is appended, so that colon is accepted
                                // and only later colons are refused.
                                containsColon = true;
                            }
                            // If this read takes the last character of the file, the loop exits on
                            // EndOfStream before that character is appended.
                            readchar = (char)dtdReader.Read();
                        }
                        // End of stream right after the name means no closing '>' can follow, so
                        // the scan is flagged as failed. A name collected so far is still added
                        // below.
                        if (dtdReader.EndOfStream)
                        {
                            successfulProcess = false;
                        }

                        // The content model, such as (xenoData?, (TEI)+), is not parsed;
                        // everything up to the next '>' is discarded. If the name loop already
                        // stopped on '>', as in <!ELEMENT a>, this loop does not run.
                        while (readchar != '>' && !dtdReader.EndOfStream)
                        {
                            readchar = (char)dtdReader.Read();
                        }
                        // Unlike the check after the name, this check accepts a '>' that is the
                        // last character of the file, so a final declaration closed exactly at end
                        // of stream is not flagged here.
                        if (dtdReader.EndOfStream && readchar != '>')
                        {
                            successfulProcess = false;
                        }

                        // Each ELEMENT declaration with a non-empty name adds a new tag object,
                        // even if that name was seen before. An ATTLIST for the same element adds
                        // yet another.
                        if (name.Length > 0)
                        {
                            taglist.Add(new XmlTag_v2(name));
                        }
                    }

                    //ATTLIST
                    if (index.ToString().IndexOf("<!ATTLIST") >= 0)
                    {

                        // Starts like the ELEMENT branch: skip the whitespace after the keyword,
                        // then read the name of the element that owns the attributes. This branch
                        // can only run in a pass where the ELEMENT branch did not, because the
                        // unchanged window cannot hold both keywords.
                        char readchar = (char)dtdReader.Read();
                        while (char.IsWhiteSpace(readchar) && !dtdReader.EndOfStream)
                        {
                            // As in the ELEMENT branch, end of stream during this skip leaves the
                            // name empty, so the attribute loop below is never entered.
                            readchar = (char)dtdReader.Read();
                        }

                        // The same rules apply as for ELEMENT names: the first character must pass
                        // the starting test, later characters the inside test, and a second colon
                        // ends the name.
                        string name = "";
                        bool containsColon = false;
                        // For <!ATTLIST entry rotate (0|1) '0'> this loop collects entry and stops
                        // on the space before rotate.
                        while (!char.IsWhiteSpace(readchar) && !dtdReader.EndOfStream)
                        {
                            if (name.Length == 0)
                            {
                                if (!IsValidStartingNameChar(readchar))
                                {
                                    // An element name that cannot start validly stays empty, so no
                                    // attributes are read and no tag is added. The declaration
                                    // body then passes through the window one character at a time.
                                    successfulProcess = false;
                                    break;
                                }
                            }
                            else //name.Length > 0
                            {
                                if (!IsValidInsideNameChar(readchar, containsColon))
                                {
                                    // An invalid later character ends the element name silently,
                                    // as in the ELEMENT branch, and the attribute loop starts from
                                    // that character.
                                    break;
                                }
                            }
                            name += readchar.ToString();
                            // Same colon bookkeeping as for element names; attribute names below
                            // reset it for themselves.
                            if (readchar == ':')
                            {
                                containsColon = true;
                            }
                            readchar = (char)dtdReader.Read();
                        }
                        // End of stream right after the element name leaves no room for attribute
                        // definitions or the closing '>'.
                        if (dtdReader.EndOfStream)
                        {
                            successfulProcess = false;
                        }

                        // Attributes are collected only when an element name was found; otherwise
                        // the declaration body is left for the window loop.
                        if (!string.IsNullOrEmpty(name))
                        {
                            // One tag object per ATTLIST declaration. It is stored after the loop
                            // even if no attribute could be read, so a named ATTLIST adds an entry
                            // to FoundTagNames even without attributes.
                            XmlTag_v2 tmp = new(name);
                            // keepOnGoing ends the attribute loop normally on '>'. The loop also
                            // stops at end of stream, or through break on an unexpected character.
                            bool keepOnGoing = true;
                            while (keepOnGoing && !dtdReader.EndOfStream)
                            {
                                // Skips whitespace between definitions, so readchar then holds
                                // either '>' or the first character of the next attribute name.
                                while (char.IsWhiteSpace(readchar) && !dtdReader.EndOfStream)
                                {
                                    readchar = (char)dtdReader.Read();
                                }
                                // A '>' here closes a declaration whose last definition ended on
                                // whitespace, or an ATTLIST that has no attributes at all.
                                if (readchar == '>')
                                {
                                    keepOnGoing = false;
                                }
                                else
                                {
                                    // Attribute names follow the same character rules.
                                    // containsColon is reset so that a colon in the element name
                                    // does not count against the attribute name.
                                    string attributename = "";
                                    containsColon = false;
                                    // Unlike element names, an invalid character inside an
                                    // attribute name marks the scan as failed. In the rotate
                                    // example the loop collects rotate and stops on the following
                                    // space.
                                    while (!char.IsWhiteSpace(readchar) && !dtdReader.EndOfStream)
                                    {
                                        if (attributename.Length == 0)
                                        {
                                            if (!IsValidStartingNameChar(readchar))
                                            {
                                                successfulProcess = false;
                                                break;
                                            }
                                        }
                                        else //name.Length > 0
                                        {
                                            if (!IsValidInsideNameChar(readchar, containsColon))
                                            {
                                                // Both breaks leave readchar on the offending
                                                // character, and the type and default skipping below
                                                // still runs from there.
                                                successfulProcess = false;
                                                break;
                                            }
                                        }
                                        // Only characters that passed their test reach the
                                        // attribute name, as with element names.
                                        attributename += readchar.ToString();
                                        if (readchar == ':')
                                        {
                                            containsColon = true;
                                        }
                                        readchar = (char)dtdReader.Read();
                                    }
                                    // End of stream right after the attribute name means neither a
                                    // type nor a default can follow.
                                    if (dtdReader.EndOfStream)
                                    {
                                        successfulProcess = false;
                                    }
                                    // Moves to the start of the attribute type: '(' for an
                                    // enumeration, otherwise the first letter of a keyword such as
                                    // CDATA or NOTATION.
                                    while (char.IsWhiteSpace(readchar) && !dtdReader.EndOfStream)
                                    {
                                        readchar = (char)dtdReader.Read();
                                    }
                                    // End of stream before the type is reached is flagged
                                    // separately from end of stream inside the name.
                                    if (dtdReader.EndOfStream)
                                    {
                                        successfulProcess = false;
                                    }

                                    // An enumerated type such as "(0|1)" is skipped by counting
                                    // brackets, so nested groups are balanced; the extra Read
                                    // after the closing ')' loads the character after it,
                                    // normally whitespace.
                                    if (readchar == '(')
                                    {
                                        // depth starts at 1 because the opening '(' is already in
                                        // readchar. For (0|1) the reads return 0, |, 1 and ), and
                                        // depth drops to 0 on the ')'.
                                        int depth = 1;
                                        // End of stream also stops this loop, with depth still
                                        // above zero; the check below records that as a failure.
                                        while (depth > 0 && !dtdReader.EndOfStream)
                                        {
                                            readchar = (char)dtdReader.Read();
                                            if (readchar == '(')
                                            {
                                                depth++;
                                            }
                                            if (readchar == ')')
                                            {
                                                depth--;
                                            }
                                        }
                                        // Flags an enumeration that runs into end of stream,
                                        // including one whose ')' is the very last character of
                                        // the file, since EndOfStream is then true as well.
                                        if (dtdReader.EndOfStream)
                                        {
                                            successfulProcess = false;
                                        }
                                        // The character after ')' goes into readchar, so the
                                        // whitespace skip below reaches the default value.
                                        readchar = (char)dtdReader.Read();
                                    }
                                    else //NOTATION( )
                                    {
                                        // Keyword types are told apart by their second letter.
                                        // Among the XML attribute type keywords only NOTATION has
                                        // 'O' there. CDATA, ID, IDREF, IDREFS, ENTITY, ENTITIES,
                                        // NMTOKEN and NMTOKENS all fall to the else branch.
                                        readchar = (char)dtdReader.Read();
                                        if (readchar == 'O')
                                        {
                                            // Consumes the rest of the NOTATION keyword, up to the
                                            // whitespace before its name group.
                                            while (!char.IsWhiteSpace(readchar) && !dtdReader.EndOfStream)
                                            {
                                                readchar = (char)dtdReader.Read();
                                            }
                                            // Normally stops on the '(' that opens the notation
                                            // group; the depth counter below treats that bracket
                                            // as already open.
                                            while (!dtdReader.EndOfStream && char.IsWhiteSpace(readchar))
                                            {
                                                readchar = (char)dtdReader.Read();
                                            }
                                            // Uses the same bracket counting as enumerations,
                                            // starting at 1 for the '(' now in readchar. For
                                            // NOTATION (gif|png), depth reaches 0 on the ')'.
                                            int depth = 1;
                                            while (depth > 0 && !dtdReader.EndOfStream)
                                            {
                                                readchar = (char)dtdReader.Read();
                                                if (readchar == '(')
                                                {
                                                    depth++;
                                                }
                                                if (readchar == ')')
                                                {
                                                    depth--;
                                                }
                                            }
                                            // Matches the read after an enumeration's ')'. If the
                                            // file ended inside the group, Read returns -1 here,
                                            // and the cast turns that into U+FFFF, which is not
                                            // whitespace.
                                            readchar = (char)dtdReader.Read();
                                        }
                                        else
                                        {
                                            // Skips a keyword type such as CDATA up to the
                                            // whitespace after it. readchar already holds the
                                            // second letter D, so the loop reads A, T, A and stops
                                            // on the space.
                                            while (!dtdReader.EndOfStream && (!char.IsWhiteSpace(readchar)))
                                            {
                                                readchar = (char)dtdReader.Read();
                                            }

                                        }
                                        // End of stream anywhere in the type marks the scan as
                                        // failed. The skipping loops below check EndOfStream
                                        // before reading, so they do nothing further.
                                        if (dtdReader.EndOfStream)
                                        {
                                            successfulProcess = false;
                                        }
                                    }
                                    // Moves to the default declaration: '#' for #FIXED, #IMPLIED
                                    // or #REQUIRED, otherwise a literal default such as '0'.
                                    while (!dtdReader.EndOfStream && char.IsWhiteSpace(readchar))
                                    {
                                        readchar = (char)dtdReader.Read();
                                    }

                                    //<!ATTLIST Description sendto   CDATA #FIXED "">
                                    //<!ATTLIST entry         rotate (0|1) '0'
                                    //<!ATTLIST NOTATION



                                    if (readchar != '#')
                                    {
                                        // A literal default is skipped up to the next whitespace
                                        // or '>'. For '0'> the loop reads 0, the closing quote and
                                        // '>' and stops there, so readchar is '>' and the
                                        // declaration ends.
                                        while (!dtdReader.EndOfStream && !char.IsWhiteSpace(readchar) && readchar != '>')
                                        {
                                            readchar = (char)dtdReader.Read();
                                        }
                                    }
                                    else //#FIXED
                                    {
                                        // The letter after '#' picks the case. 'F' is #FIXED,
                                        // which carries a quoted value, while #IMPLIED and
                                        // #REQUIRED carry none.
                                        readchar = (char)dtdReader.Read();
                                        if (readchar == 'F')
                                        {
                                            // Consumes the rest of the FIXED keyword, up to the
                                            // whitespace before its value.
                                            while (!dtdReader.EndOfStream && !char.IsWhiteSpace(readchar))
                                            {
                                                readchar = (char)dtdReader.Read();
                                            }
                                            while (!dtdReader.EndOfStream && char.IsWhiteSpace(readchar))
                                            {
                                                readchar = (char)dtdReader.Read();
                                            }
                                            // The opening quote is remembered, so a value in
                                            // double quotes may contain single quotes and the
                                            // other way round. The value may also contain spaces,
                                            // because only the matching quote ends it.
                                            if (readchar == '"' || readchar == '\'')
                                            {
                                                char quote = readchar;
                                                // The do-while reads at least once, so the opening
                                                // quote is never taken as the closing one. For ""
                                                // the first read returns the closing quote and the
                                                // loop stops.
                                                do
                                                {
                                                    readchar = (char)dtdReader.Read();
                                                }
                                                while (!dtdReader.EndOfStream && readchar != quote);
                                                // Loads the character after the closing quote,
                                                // normally whitespace or '>', for the checks that
                                                // follow.
                                                readchar = (char)dtdReader.Read();
                                            }
                                            // Anything directly after the closing quote is skipped
                                            // up to whitespace or '>'. For #FIXED ""> readchar is
                                            // already '>', so nothing is read; an unquoted value
                                            // is skipped by this loop as well.
                                            while (!dtdReader.EndOfStream && !char.IsWhiteSpace(readchar) && readchar != '>')
                                            {
                                                readchar = (char)dtdReader.Read();
                                            }
                                        }
                                        else
                                        { //IMPLIED or REQUIRED
                                            // readchar holds the letter after '#'. The loop skips
                                            // the remaining keyword letters and stops on
                                            // whitespace or '>'.
                                            while (!dtdReader.EndOfStream && !char.IsWhiteSpace(readchar) && readchar != '>')
                                            {
                                                readchar = (char)dtdReader.Read();
                                            }
                                        }
                                    }

                                    // The attribute definition is complete. A '>' ends the
                                    // declaration, and the attribute name is still added below
                                    // because no break happens on this path.
                                    if (readchar == '>')
                                    {
                                        keepOnGoing = false;
                                    }
                                    else if (!char.IsWhiteSpace(readchar))
                                    {
                                        // Any other character means the definition did not end
                                        // where expected. The scan is marked failed, and the break
                                        // leaves the attribute loop before this attribute name is
                                        // added; tmp, with any earlier attributes, is still
                                        // stored.
                                        successfulProcess = false;
                                        keepOnGoing = false;
                                        break;
                                    }
                                    // Each definition that ends on whitespace or '>' adds its name
                                    // to the element's tag, passed as a one-element array.
                                    tmp.AddAttributes(new string[] { attributename });
                                }
                            }
                            // Added after the attribute loop, however the loop ended. Several
                            // ATTLISTs for one element produce several tag objects, which
                            // GetTagAttributes merges.
                            taglist.Add(tmp);
                        }
                    }

                    // Shifts the window by one character. After a declaration, the window holds
                    // the old keyword minus its first character plus the character after the
                    // declaration. Eight more shifts clear those stale characters, exactly as many
                    // as a keyword directly following needs to fill the window again.
                    char nextchar = (char)dtdReader.Read();
                    // Removing from the front and appending at the back keeps the window at nine
                    // characters. At end of stream Read returns -1, and its cast U+FFFF is
                    // appended but never tested, because the loop then exits.
                    index.Remove(0, 1);
                    index.Append(nextchar);
                }

                //<!ELEMENT teiCorpus.prod (xenoData?, (TEI)+)>
                //<!ATTLIST TEI n CDATA #IMPLIED
                finalizeTagList();

            }
        }

        private void finalizeTagList()
        {
        }
        #endregion contructors

        #region private test character validity functions

        /// <summary>
        /// determines whether the character passed to the method can be used
        /// as the first character of an xml tag or not
        /// </summary>
        /// <param name="c"><the character to test>
        /// <returns>
        /// true if the character is valid as the first charactyer of a xml tag
        /// otherwise false
        /// </returns>
        internal static bool IsValidStartingNameChar(char c)
        {
            // The UTF-16 code unit is compared numerically against inclusive ranges, and each
            // single-character entry is written as a range with equal bounds. Within ASCII only
            // A-Z, underscore and a-z pass, so digits, hyphen, period and colon cannot start a
            // name.
            int ci = c;
            // Every range ends at or below 0xD7A3. Any code unit above that, including surrogate
            // halves, returns false, so a name starting with a character outside the Basic
            // Multilingual Plane is rejected.
            if (//[A-Z]
                (0x0041 <= ci && ci <= 0x005A) ||
                //[_] 
                (0x005F <= ci && ci <= 0x005F) ||
                //[a-z]
                (0x0061 <= ci && ci <= 0x007A) ||
                //[x00C0-x00D6]
                (0x00C0 <= ci && ci <= 0x00D6) ||
                //[x00D8-x00F6]
                (0x00D8 <= ci && ci <= 0x00F6) ||
                //[x00F8-x0131]
                (0x00F8 <= ci && ci <= 0x0131) ||
                //[x0134-x013E]
                (0x0134 <= ci && ci <= 0x013E) ||
                //[x0141-x0148]
                (0x0141 <= ci && ci <= 0x0148) ||
                //[x014A-x017E]
                (0x014A <= ci && ci <= 0x017E) ||
                //[x0180-x01C3] 
                (0x0180 <= ci && ci <= 0x01C3) ||
                //[x01CD-x01F0]
                (0x01CD <= ci && ci <= 0x01F0) ||
                //[x01F4-x01F5]
                (0x01F4 <= ci && ci <= 0x01F5) ||
                //[x01FA-x0217]
                (0x01FA <= ci && ci <= 0x0217) ||
                //[x0250-x02A8]
                (0x0250 <= ci && ci <= 0x02A8) ||
                //[x02BB-x02C1]
                (0x02BB <= ci && ci <= 0x02C1) ||
                //[x0386]
                (0x0386 <= ci && ci <= 0x0386) ||
                //[x0388-x038A]
                (0x0388 <= ci && ci <= 0x038A) ||
                //[x038C]
                (0x038C <= ci && ci <= 0x038C) ||
                //[x038E-x03A1]
                (0x038E <= ci && ci <= 0x03A1) ||
                //[x03A3-x03CE]
                (0x03A3 <= ci && ci <= 0x03CE) ||
                //[x03D0-x03D6]
                (0x03D0 <= ci && ci <= 0x03D6) ||
                //[x03DA]
                (0x03DA <= ci && ci <= 0x03DA) ||
                //[x03DC]
                (0x03DC <= ci && ci <= 0x03DC) ||
                //[x03DE]
                (0x03DE <= ci && ci <= 0x03DE) ||
                //[x03E0]
                (0x03E0 <= ci && ci <= 0x03E0) ||
                //[x03E2-x03F3]
                (0x03E2 <= ci && ci <= 0x03F3) ||
                //[x0401-x040C]
                (0x0401 <= ci && ci <= 0x040C) ||
                //[x040E-x044F]
                (0x040E <= ci && ci <= 0x044F) ||
                //[x0451-x045C]
                (0x0451 <= ci && ci <= 0x045C) ||
                //[x045E-x0481]
                (0x045E <= ci && ci <= 0x0481) ||
                //[x0490-x04C4]
                (0x0490 <= ci && ci <= 0x04C4) ||
                //[x04C7-x04C8]
                (0x04C7 <= ci && ci <= 0x04C8) ||
                //[x04CB-x04CC]
                (0x04CB <= ci && ci <= 0x04CC) ||
                //[x04D0-x04EB]
                (0x04D0 <= ci && ci <= 0x04EB) ||
                //[x04EE-x04F5]
                (0x04EE <= ci && ci <= 0x04F5) ||
                //[x04F8-x04F9]
                (0x04F8 <= ci && ci <= 0x04F9) ||
                //[x0531-x0556]
                (0x0531 <= ci && ci <= 0x0556) ||
                //[x0559]
                (0x0559 <= ci && ci <= 0x0559) ||
                //[x0561-x0586]
                (0x0561 <= ci && ci <= 0x0586) ||
                //[x05D0-x05EA]
                (0x05D0 <= ci && ci <= 0x05EA) ||
                //[x05F0-x05F2]
                (0x05F0 <= ci && ci <= 0x05F2) ||
                //[x0621-x063A]
                (0x0621 <= ci && ci <= 0x063A) ||
                //[x0641-x064A]
                (0x0641 <= ci && ci <= 0x064A) ||
                //[x0671-x06B7]
                (0x0671 <= ci && ci <= 0x06B7) ||
                //[x06BA-x06BE]
                (0x06BA <= ci && ci <= 0x06BE) ||
                //[x06C0-x06CE]
                (0x06C0 <= ci && ci <= 0x06CE) ||
                //[x06D0-x06D3]
                (0x06D0 <= ci && ci <= 0x06D3) ||
                //[x06D5]
                (0x06D5 <= ci && ci <= 0x06D5) ||
                //[x06E5-x06E6]
                (0x06E5 <= ci && ci <= 0x06E6) ||
                //[x0905-x0939]
                (0x0905 <= ci && ci <= 0x0939) ||
                //[x093D]
                (0x093D <= ci && ci <= 0x093D) ||
                //[x0958-x0961]
                (0x0958 <= ci && ci <= 0x0961) ||
                //[x0985-x098C]
                (0x0985 <= ci && ci <= 0x098C) ||
                //[x098F-x0990]
                (0x098F <= ci && ci <= 0x0990) ||
                //[x0993-x09A8]
                (0x0993 <= ci && ci <= 0x09A8) ||
                //[x09AA-x09B0]
                (0x09AA <= ci && ci <= 0x09B0) ||
                //[x09B2]
                (0x09B2 <= ci && ci <= 0x09B2) ||
                //[x09B6-x09B9]
                (0x09B6 <= ci && ci <= 0x09B9) ||
                //[x09DC-x09DD]
                (0x09DC <= ci && ci <= 0x09DD) ||
                //[x09DF-x09E1]
                (0x09DF <= ci && ci <= 0x09E1) ||
                //[x09F0-x09F1]
                (0x09F0 <= ci && ci <= 0x09F1) ||
                //[x0A05-x0A0A]
                (0x0A05 <= ci && ci <= 0x0A0A) ||
                //[x0A0F-x0A10]
                (0x0A0F <= ci && ci <= 0x0A10) ||
                //[x0A13-x0A28]
                (0x0A13 <= ci && ci <= 0x0A28) ||
                //[x0A2A-x0A30]
                (0x0A2A <= ci && ci <= 0x0A30) ||
                //[x0A32-x0A33]
                (0x0A32 <= ci && ci <= 0x0A33) ||
                //[x0A35-x0A36]
                (0x0A35 <= ci && ci <= 0x0A36) ||
                //[x0A38-x0A39]
                (0x0A38 <= ci && ci <= 0x0A39) ||
                //[x0A59-x0A5C]
                (0x0A59 <= ci && ci <= 0x0A5C) ||
                //[x0A5E]
                (0x0A5E <= ci && ci <= 0x0A5E) ||
                //[x0A72-x0A74]
                (0x0A72 <= ci && ci <= 0x0A74) ||
                //[x0A85-x0A8B]
                (0x0A85 <= ci && ci <= 0x0A8B) ||
                //[x0A8D]
                (0x0A8D <= ci && ci <= 0x0A8D) ||
                //[x0A8F-x0A91]
                (0x0A8F <= ci && ci <= 0x0A91) ||
                //[x0A93-x0AA8]
                (0x0A93 <= ci && ci <= 0x0AA8) ||
                //[x0AAA-x0AB0]
                (0x0AAA <= ci && ci <= 0x0AB0) ||
                //[x0AB2-x0AB3]
                (0x0AB2 <= ci && ci <= 0x0AB3) ||
                //[x0AB5-x0AB9]
                (0x0AB5 <= ci && ci <= 0x0AB9) ||
                //[x0ABD]
                (0x0ABD <= ci && ci <= 0x0ABD) ||
                //[x0AE0]
                (0x0AE0 <= ci && ci <= 0x0AE0) ||
                //[x0B05-x0B0C]
                (0x0B05 <= ci && ci <= 0x0B0C) ||
                //[x0B0F-x0B10]
                (0x0B0F <= ci && ci <= 0x0B10) ||
                //[x0B13-x0B28]
                (0x0B13 <= ci && ci <= 0x0B28) ||
                //[x0B2A-x0B30]
                (0x0B2A <= ci && ci <= 0x0B30) ||
                //[x0B32-x0B33]
                (0x0B32 <= ci && ci <= 0x0B33) ||
                //[x0B36-x0B39]
                (0x0B36 <= ci && ci <= 0x0B39) ||
                //[x0B3D]
                (0x0B3D <= ci && ci <= 0x0B3D) ||
                //[x0B5C-x0B5D]
                (0x0B5C <= ci && ci <= 0x0B5D) ||
                //[x0B5F-x0B61]
                (0x0B5F <= ci && ci <= 0x0B61) ||
                //[x0B85-x0B8A]
                (0x0B85 <= ci && ci <= 0x0B8A) ||
                //[x0B8E-x0B90]
                (0x0B8E <= ci && ci <= 0x0B90) ||
                //[x0B92-x0B95]
                (0x0B92 <= ci && ci <= 0x0B95) ||
                //[x0B99-x0B9A]
                (0x0B99 <= ci && ci <= 0x0B9A) ||
                //[x0B9C]
                (0x0B9C <= ci && ci <= 0x0B9C) ||
                //[x0B9E-x0B9F]
                (0x0B9E <= ci && ci <= 0x0B9F) ||
                //[x0BA3-x0BA4]
                (0x0BA3 <= ci && ci <= 0x0BA4) ||
                //[x0BA8-x0BAA]
                (0x0BA8 <= ci && ci <= 0x0BAA) ||
                //[x0BAE-x0BB5]
                (0x0BAE <= ci && ci <= 0x0BB5) ||
                //[x0BB7-x0BB9]
                (0x0BB7 <= ci && ci <= 0x0BB9) ||
                //[x0C05-x0C0C]
                (0x0C05 <= ci && ci <= 0x0C0C) ||
                //[x0C0E-x0C10]
                (0x0C0E <= ci && ci <= 0x0C10) ||
                //[x0C12-x0C28]
                (0x0C12 <= ci && ci <= 0x0C28) ||
                //[x0C2A-x0C33]
                (0x0C2A <= ci && ci <= 0x0C33) ||
                //[x0C35-x0C39]
                (0x0C35 <= ci && ci <= 0x0C39) ||
                //[x0C60-x0C61]
                (0x0C60 <= ci && ci <= 0x0C61) ||
                //[x0C85-x0C8C]
                (0x0C85 <= ci && ci <= 0x0C8C) ||
                //[x0C8E-x0C90] 
                (0x0C8E <= ci && ci <= 0x0C90) ||
                //[x0C92-x0CA8]
                (0x0C92 <= ci && ci <= 0x0CA8) ||
                //[x0CAA-x0CB3] 
                (0x0CAA <= ci && ci <= 0x0CB3) ||
                //[x0CB5-x0CB9]
                (0x0CB5 <= ci && ci <= 0x0CB9) ||
                //[x0CDE]
                (0x0CDE <= ci && ci <= 0x0CDE) ||
                //[x0CE0-x0CE1]
                (0x0CE0 <= ci && ci <= 0x0CE1) ||
                //[x0D05-x0D0C]
                (0x0D05 <= ci && ci <= 0x0D0C) ||
                //[x0D0E-x0D10]
                (0x0D0E <= ci && ci <= 0x0D10) ||
                //[x0D12-x0D28]
                (0x0D12 <= ci && ci <= 0x0D28) ||
                //[x0D2A-x0D39]
                (0x0D2A <= ci && ci <= 0x0D39) ||
                //[x0D60-x0D61] 
                (0x0D60 <= ci && ci <= 0x0D61) ||
                //[x0E01-x0E2E]
                (0x0E01 <= ci && ci <= 0x0E2E) ||
                //[x0E30]
                (0x0E30 <= ci && ci <= 0x0E30) ||
                //[x0E32-x0E33]
                (0x0E32 <= ci && ci <= 0x0E33) ||
                //[x0E40-x0E45]
                (0x0E40 <= ci && ci <= 0x0E45) ||
                //[x0E81-x0E82]
                (0x0E81 <= ci && ci <= 0x0E82) ||
                //[x0E84]  
                (0x0E84 <= ci && ci <= 0x0E84) ||
                //[x0E87-x0E88]
                (0x0E87 <= ci && ci <= 0x0E88) ||
                //[x0E8A]  
                (0x0E8A <= ci && ci <= 0x0E8A) ||
                //[x0E8D]  
                (0x0E8D <= ci && ci <= 0x0E8D) ||
                //[x0E94-x0E97]
                (0x0E94 <= ci && ci <= 0x0E97) ||
                //[x0E99-x0E9F]
                (0x0E99 <= ci && ci <= 0x0E9F) ||
                //[x0EA1-x0EA3]
                (0x0EA1 <= ci && ci <= 0x0EA3) ||
                //[x0EA5]  
                (0x0EA5 <= ci && ci <= 0x0EA5) ||
                //[x0EA7]  
                (0x0EA7 <= ci && ci <= 0x0EA7) ||
                //[x0EAA-x0EAB]
                (0x0EAA <= ci && ci <= 0x0EAB) ||
                //[x0EAD-x0EAE]
                (0x0EAD <= ci && ci <= 0x0EAE) ||
                //[x0EB0]  
                (0x0EB0 <= ci && ci <= 0x0EB0) ||
                //[x0EB2-x0EB3]
                (0x0EB2 <= ci && ci <= 0x0EB3) ||
                //[x0EBD]  
                (0x0EBD <= ci && ci <= 0x0EBD) ||
                //[x0EC0-x0EC4]
                (0x0EC0 <= ci && ci <= 0x0EC4) ||
                //[x0F40-x0F47]
                (0x0F40 <= ci && ci <= 0x0F47) ||
                //[x0F49-x0F69]
                (0x0F49 <= ci && ci <= 0x0F69) ||
                //[x10A0-x10C5]
                (0x10A0 <= ci && ci <= 0x10C5) ||
                //[x10D0-x10F6]
                (0x10D0 <= ci && ci <= 0x10F6) ||
                //[x1100]  
                (0x1100 <= ci && ci <= 0x1100) ||
                //[x1102-x1103]
                (0x1102 <= ci && ci <= 0x1103) ||
                //[x1105-x1107]
                (0x1105 <= ci && ci <= 0x1107) ||
                //[x1109]  
                (0x1109 <= ci && ci <= 0x1109) ||
                //[x110B-x110C]
                (0x110B <= ci && ci <= 0x110C) ||
                //[x110E-x1112]
                (0x110E <= ci && ci <= 0x1112) ||
                //[x113C]  
                (0x113C <= ci && ci <= 0x113C) ||
                //[x113E]  
                (0x113E <= ci && ci <= 0x113E) ||
                //[x1140]  
                (0x1140 <= ci && ci <= 0x1140) ||
                //[x114C]  
                (0x114C <= ci && ci <= 0x114C) ||
                //[x114E]  
                (0x114E <= ci && ci <= 0x114E) ||
                //[x1150]  
                (0x1150 <= ci && ci <= 0x1150) ||
                //[x1154-x1155]
                (0x1154 <= ci && ci <= 0x1155) ||
                //[x1159]  
                (0x1159 <= ci && ci <= 0x1159) ||
                //[x115F-x1161]
                (0x115F <= ci && ci <= 0x1161) ||
                //[x1163]  
                (0x1163 <= ci && ci <= 0x1163) ||
                //[x1165]  
                (0x1165 <= ci && ci <= 0x1165) ||
                //[x1167]  
                (0x1167 <= ci && ci <= 0x1167) ||
                //[x1169]  
                (0x1169 <= ci && ci <= 0x1169) ||
                //[x116D-x116E]
                (0x116D <= ci && ci <= 0x116E) ||
                //[x1172-x1173]
                (0x1172 <= ci && ci <= 0x1173) ||
                //[x1175]  
                (0x1175 <= ci && ci <= 0x1175) ||
                //[x119E]  
                (0x119E <= ci && ci <= 0x119E) ||
                //[x11A8]  	
                (0x11A8 <= ci && ci <= 0x11A8) ||
                //[x11AB]  
                (0x11AB <= ci && ci <= 0x11AB) ||
                //[x11AE-x11AF]
                (0x11AE <= ci && ci <= 0x11AF) ||
                //[x11B7-x11B8]
                (0x11B7 <= ci && ci <= 0x11B8) ||
                //[x11BA]  
                (0x11BA <= ci && ci <= 0x11BA) ||
                //[x11BC-x11C2]
                (0x11BC <= ci && ci <= 0x11C2) ||
                //[x11EB]  
                (0x11EB <= ci && ci <= 0x11EB) ||
                //[x11F0]  
                (0x11F0 <= ci && ci <= 0x11F0) ||
                //[x11F9]  
                (0x11F9 <= ci && ci <= 0x11F9) ||
                //[x1E00-x1E9B]
                (0x1E00 <= ci && ci <= 0x1E9B) ||
                //[x1EA0-x1EF9]
                (0x1EA0 <= ci && ci <= 0x1EF9) ||
                //[x1F00-x1F15]
                (0x1F00 <= ci && ci <= 0x1F15) ||
                //[x1F18-x1F1D]
                (0x1F18 <= ci && ci <= 0x1F1D) ||
                //[x1F20-x1F45]
                (0x1F20 <= ci && ci <= 0x1F45) ||
                //[x1F48-x1F4D]
                (0x1F48 <= ci && ci <= 0x1F4D) ||
                //[x1F50-x1F57]
                (0x1F50 <= ci && ci <= 0x1F57) ||
                //[x1F59]  
                (0x1F59 <= ci && ci <= 0x1F59) ||
                //[x1F5B]  
                (0x1F5B <= ci && ci <= 0x1F5B) ||
                //[x1F5D]  
                (0x1F5D <= ci && ci <= 0x1F5D) ||
                //[x1F5F-x1F7D]
                (0x1F5F <= ci && ci <= 0x1F7D) ||
                //[x1F80-x1FB4]
                (0x1F80 <= ci && ci <= 0x1FB4) ||
                //[x1FB6-x1FBC]
                (0x1FB6 <= ci && ci <= 0x1FBC) ||
                //[x1FBE]  
                (0x1FBE <= ci && ci <= 0x1FBE) ||
                //[x1FC2-x1FC4]
                (0x1FC2 <= ci && ci <= 0x1FC4) ||
                //[x1FC6-x1FCC]  	
                (0x1FC6 <= ci && ci <= 0x1FCC) ||
                //[x1FD0-x1FD3]
                (0x1FD0 <= ci && ci <= 0x1FD3) ||
                //[x1FD6-x1FDB]
                (0x1FD6 <= ci && ci <= 0x1FDB) ||
                //[x1FE0-x1FEC]
                (0x1FE0 <= ci && ci <= 0x1FEC) ||
                //[x1FF2-x1FF4]
                (0x1FF2 <= ci && ci <= 0x1FF4) ||
                //[x1FF6-x1FFC]
                (0x1FF6 <= ci && ci <= 0x1FFC) ||
                //[x2126]  
                (0x2126 <= ci && ci <= 0x2126) ||
                //[x212A-x212B]
                (0x212A <= ci && ci <= 0x212B) ||
                //[x212E]  
                (0x212E <= ci && ci <= 0x212E) ||
                //[x2180-x2182]
                (0x2180 <= ci && ci <= 0x2182) ||
                //[x3007]  
                (0x3007 <= ci && ci <= 0x3007) ||
                //[x3021-x3029]
                (0x3021 <= ci && ci <= 0x3029) ||
                //[x3041-x3094]
                (0x3041 <= ci && ci <= 0x3094) ||
                //[x30A1-x30FA]
                (0x30A1 <= ci && ci <= 0x30FA) ||
                //[x3105-x312C]
                (0x3105 <= ci && ci <= 0x312C) ||
                //[x4E00-x9FA5]
                (0x4E00 <= ci && ci <= 0x9FA5) ||
                //[xAC00-xD7A3]
                (0xAC00 <= ci && ci <= 0xD7A3)
                )
            {
                // One matching range is enough; the || chain stops at the first comparison that is
                // true.
                return true;
            }
            // Characters in the gaps between ranges land here, for example 0x00D7, which lies
            // between the ranges ending at 0x00D6 and starting at 0x00D8.
            return false;
        }

        /// <summary>
        /// determines whether the character passed to the method can be used
        /// inside an xml tag or not
        /// </summary>
        /// <param name="c"><the character to test>
        /// <returns>
        /// true if the character is valid inside a xml tag
        /// otherwise false
        /// </returns>
        internal static bool IsValidInsideNameChar(char c, bool containsColon)
        {
            // Uses the same range technique as the starting test, with extra ranges for characters
            // allowed only after the first: hyphen and period, digits, 0x00B7, and further marks
            // and digits in later blocks.
            int ci = c;
            // The leading condition refuses a colon once the name already has one. The range
            // 0x0030-0x003A covers the digits 0-9 and also ':' at 0x3A, which is how a first colon
            // is accepted. For a:b:c the second ':' arrives with containsColon true and returns
            // false.
            if (!(containsColon && ci == ':') && //NSMapper
                (//-
                (0x002D <= ci && ci <= 0x002E) ||
                //[0-9]
                (0x0030 <= ci && ci <= 0x003A) ||
                //[A-Z]
                (0x0041 <= ci && ci <= 0x005A) ||
                //[_]
                (0x005F <= ci && ci <= 0x005F) ||
                //[a-z]
                (0x0061 <= ci && ci <= 0x007A) ||
                //[x00B7]  
                (0x00B7 <= ci && ci <= 0x00B7) ||
                //[x00C0-x00D6]
                (0x00C0 <= ci && ci <= 0x00D6) ||
                //[x00D8-x00F6]
                (0x00D8 <= ci && ci <= 0x00F6) ||
                //[x00F8-x0131]
                (0x00F8 <= ci && ci <= 0x0131) ||
                //[x0134-x013E]
                (0x0134 <= ci && ci <= 0x013E) ||
                //[x0141-x0148]
                (0x0141 <= ci && ci <= 0x0148) ||
                //[x014A-x017E]
                (0x014A <= ci && ci <= 0x017E) ||
                //[x0180-x01C3] 
                (0x0180 <= ci && ci <= 0x01C3) ||
                //[x01CD-x01F0]
                (0x01CD <= ci && ci <= 0x01F0) ||
                //[x01F4-x01F5]
                (0x01F4 <= ci && ci <= 0x01F5) ||
                //[x01FA-x0217]
                (0x01FA <= ci && ci <= 0x0217) ||
                //[x0250-x02A8]
                (0x0250 <= ci && ci <= 0x02A8) ||
                //[x02BB-x02C1]
                (0x02BB <= ci && ci <= 0x02C1) ||
                //[x02D0-x02D1]
                (0x02D0 <= ci && ci <= 0x02D1) ||
                //[x0300-x0345]
                (0x0300 <= ci && ci <= 0x0345) ||
                //[x0360-x0361]
                (0x0360 <= ci && ci <= 0x0361) ||
                //[x0386-x038A]
                (0x0386 <= ci && ci <= 0x038A) ||
                //[x038C]
                (0x038C <= ci && ci <= 0x038C) ||
                //[x038E-x03A1]
                (0x038E <= ci && ci <= 0x03A1) ||
                //[x03A3-x03CE]
                (0x03A3 <= ci && ci <= 0x03CE) ||
                //[x03D0-x03D6]
                (0x03D0 <= ci && ci <= 0x03D6) ||
                //[x03DA]
                (0x03DA <= ci && ci <= 0x03DA) ||
                //[x03DC]
                (0x03DC <= ci && ci <= 0x03DC) ||
                //[x03DE]
                (0x03DE <= ci && ci <= 0x03DE) ||
                //[x03E0]
                (0x03E0 <= ci && ci <= 0x03E0) ||
                //[x03E2-x03F3]
                (0x03E2 <= ci && ci <= 0x03F3) ||
                //[x0401-x040C]
                (0x0401 <= ci && ci <= 0x040C) ||
                //[x040E-x044F]
                (0x040E <= ci && ci <= 0x044F) ||
                //[x0451-x045C]
                (0x0451 <= ci && ci <= 0x045C) ||
                //[x045E-x0481]
                (0x045E <= ci && ci <= 0x0481) ||
                //[x0483-x0486]
                (0x0483 <= ci && ci <= 0x0486) ||
                //[x0490-x04C4]
                (0x0490 <= ci && ci <= 0x04C4) ||
                //[x04C7-x04C8]
                (0x04C7 <= ci && ci <= 0x04C8) ||
                //[x04CB-x04CC]
                (0x04CB <= ci && ci <= 0x04CC) ||
                //[x04D0-x04EB]
                (0x04D0 <= ci && ci <= 0x04EB) ||
                //[x04EE-x04F5]
                (0x04EE <= ci && ci <= 0x04F5) ||
                //[x04F8-x04F9]
                (0x04F8 <= ci && ci <= 0x04F9) ||
                //[x0531-x0556]
                (0x0531 <= ci && ci <= 0x0556) ||
                //[x0559]
                (0x0559 <= ci && ci <= 0x0559) ||
                //[x0561-x0586]
                (0x0561 <= ci && ci <= 0x0586) ||
                //[x0591-x05A1]
                (0x0591 <= ci && ci <= 0x05A1) ||
                //[x05A3-x05B9]
                (0x05A3 <= ci && ci <= 0x05B9) ||
                //[x05BB-x05BD]
                (0x05BB <= ci && ci <= 0x05BD) ||
                //[x05BF]  
                (0x05BF <= ci && ci <= 0x05BF) ||
                //[x05C1-x05C2]
                (0x05C1 <= ci && ci <= 0x05C2) ||
                //[x05C4]  
                (0x05C4 <= ci && ci <= 0x05C4) ||
                //[x05D0-x05EA]
                (0x05D0 <= ci && ci <= 0x05EA) ||
                //[x05F0-x05F2]
                (0x05F0 <= ci && ci <= 0x05F2) ||
                //[x0621-x063A]
                (0x0621 <= ci && ci <= 0x063A) ||
                //[x0640-x0652]
                (0x0640 <= ci && ci <= 0x0652) ||
                //[x0660-x0669]
                (0x0660 <= ci && ci <= 0x0669) ||
                //[x0670-x06B7]
                (0x0670 <= ci && ci <= 0x06B7) ||
                //[x06BA-x06BE]
                (0x06BA <= ci && ci <= 0x06BE) ||
                //[x06C0-x06CE]
                (0x06C0 <= ci && ci <= 0x06CE) ||
                //[x06D0-x06D3]
                (0x06D0 <= ci && ci <= 0x06D3) ||
                //[x06D5-x06E8]
                (0x06D5 <= ci && ci <= 0x06E8) ||
                //[x06EA-x06ED]
                (0x06EA <= ci && ci <= 0x06ED) ||
                //[x06F0-x06F9]
                (0x06F0 <= ci && ci <= 0x06F9) ||
                //[x0901-x0903]
                (0x0901 <= ci && ci <= 0x0903) ||
                //[x0905-x0939]
                (0x0905 <= ci && ci <= 0x0939) ||
                //[x093C-x094D]
                (0x093C <= ci && ci <= 0x094D) ||
                //[x0951-x0954]
                (0x0951 <= ci && ci <= 0x0954) ||
                //[x0958-x0963]
                (0x0958 <= ci && ci <= 0x0963) ||
                //[x0966-x096F]
                (0x0966 <= ci && ci <= 0x096F) ||
                //[x0981-x0983]
                (0x0981 <= ci && ci <= 0x0983) ||
                //[x0985-x098C]
                (0x0985 <= ci && ci <= 0x098C) ||
                //[x098F-x0990]
                (0x098F <= ci && ci <= 0x0990) ||
                //[x0993-x09A8]
                (0x0993 <= ci && ci <= 0x09A8) ||
                //[x09AA-x09B0]
                (0x09AA <= ci && ci <= 0x09B0) ||
                //[x09B2]
                (0x09B2 <= ci && ci <= 0x09B2) ||
                //[x09B6-x09B9]
                (0x09B6 <= ci && ci <= 0x09B9) ||
                //[x09BC]
                (0x09BC <= ci && ci <= 0x09BC) ||
                //[x09BE-x09C4]
                (0x09BE <= ci && ci <= 0x09C4) ||
                //[x09C7-x09C8]
                (0x09C7 <= ci && ci <= 0x09C8) ||
                //[x09CB-x09CD]
                (0x09CB <= ci && ci <= 0x09CD) ||
                //[x09D7]  
                (0x09D7 <= ci && ci <= 0x09D7) ||
                //[x09DC-x09DD]
                (0x09DC <= ci && ci <= 0x09DD) ||
                //[x09DF-x09E3]
                (0x09DF <= ci && ci <= 0x09E3) ||
                //[x09E6-x09EF]
                (0x09E6 <= ci && ci <= 0x09EF) ||
                //[x09F0-x09F1]
                (0x09F0 <= ci && ci <= 0x09F1) ||
                //[x0A02]  
                (0x0A02 <= ci && ci <= 0x0A02) ||
                //[x0A05-x0A0A]
                (0x0A05 <= ci && ci <= 0x0A0A) ||
                //[x0A0F-x0A10]
                (0x0A0F <= ci && ci <= 0x0A10) ||
                //[x0A13-x0A28]
                (0x0A13 <= ci && ci <= 0x0A28) ||
                //[x0A2A-x0A30]
                (0x0A2A <= ci && ci <= 0x0A30) ||
                //[x0A32-x0A33]
                (0x0A32 <= ci && ci <= 0x0A33) ||
                //[x0A35-x0A36]
                (0x0A35 <= ci && ci <= 0x0A36) ||
                //[x0A38-x0A39]
                (0x0A38 <= ci && ci <= 0x0A39) ||
                //[x0A3C]  
                (0x0A3C <= ci && ci <= 0x0A3C) ||
                //[x0A3E-x0A42]
                (0x0A3E <= ci && ci <= 0x0A42) ||
                //[x0A47-x0A48]
                (0x0A47 <= ci && ci <= 0x0A48) ||
                //[x0A4B-x0A4D]
                (0x0A4B <= ci && ci <= 0x0A4D) ||
                //[x0A59-x0A5C]
                (0x0A59 <= ci && ci <= 0x0A5C) ||
                //[x0A5E]
                (0x0A5E <= ci && ci <= 0x0A5E) ||
                //[x0A66-x0A74]
                (0x0A66 <= ci && ci <= 0x0A74) ||
                //[x0A81-x0A83]
                (0x0A81 <= ci && ci <= 0x0A83) ||
                //[x0A85-x0A8B]
                (0x0A85 <= ci && ci <= 0x0A8B) ||
                //[x0A8D]
                (0x0A8D <= ci && ci <= 0x0A8D) ||
                //[x0A8F-x0A91]
                (0x0A8F <= ci && ci <= 0x0A91) ||
                //[x0A93-x0AA8]
                (0x0A93 <= ci && ci <= 0x0AA8) ||
                //[x0AAA-x0AB0]
                (0x0AAA <= ci && ci <= 0x0AB0) ||
                //[x0AB2-x0AB3]
                (0x0AB2 <= ci && ci <= 0x0AB3) ||
                //[x0AB5-x0AB9]
                (0x0AB5 <= ci && ci <= 0x0AB9) ||
                //[x0ABC-x0AC5]  
                (0x0ABC <= ci && ci <= 0x0AC5) ||
                //[x0AC7-x0AC9]  
                (0x0AC7 <= ci && ci <= 0x0AC9) ||
                //[x0ACB-x0ACD]
                (0x0ACB <= ci && ci <= 0x0ACD) ||
                //[x0AE0]  
                (0x0AE0 <= ci && ci <= 0x0AE0) ||
                //[x0AE6-x0AEF]
                (0x0AE6 <= ci && ci <= 0x0AEF) ||
                //[x0B01-x0B03]
                (0x0B01 <= ci && ci <= 0x0B03) ||
                //[x0B05-x0B0C]
                (0x0B05 <= ci && ci <= 0x0B0C) ||
                //[x0B0F-x0B10]
                (0x0B0F <= ci && ci <= 0x0B10) ||
                //[x0B13-x0B28]
                (0x0B13 <= ci && ci <= 0x0B28) ||
                //[x0B2A-x0B30]
                (0x0B2A <= ci && ci <= 0x0B30) ||
                //[x0B32-x0B33]
                (0x0B32 <= ci && ci <= 0x0B33) ||
                //[x0B36-x0B39]
                (0x0B36 <= ci && ci <= 0x0B39) ||
                //[x0B3C-x0B43]   
                (0x0B3C <= ci && ci <= 0x0B43) ||
                //[x0B47-x0B48]
                (0x0B47 <= ci && ci <= 0x0B48) ||
                //[x0B4B-x0B4D]
                (0x0B4B <= ci && ci <= 0x0B4D) ||
                //[x0B56-x0B57]
                (0x0B56 <= ci && ci <= 0x0B57) ||
                //[x0B5C-x0B5D]
                (0x0B5C <= ci && ci <= 0x0B5D) ||
                //[x0B5F-x0B61]
                (0x0B5F <= ci && ci <= 0x0B61) ||
                //[x0B66-x0B6F] 
                (0x0B66 <= ci && ci <= 0x0B6F) ||
                //[x0B82-x0B83]
                (0x0B82 <= ci && ci <= 0x0B83) ||
                //[x0B85-x0B8A] 
                (0x0B85 <= ci && ci <= 0x0B8A) ||
                //[x0B8E-x0B90] 
                (0x0B8E <= ci && ci <= 0x0B90) ||
                //[x0B92-x0B95] 
                (0x0B92 <= ci && ci <= 0x0B95) ||
                //[x0B99-x0B9A] 
                (0x0B99 <= ci && ci <= 0x0B9A) ||
                //[x0B9C]  
                (0x0B9C <= ci && ci <= 0x0B9C) ||
                //[x0B9E-x0B9F] 
                (0x0B9E <= ci && ci <= 0x0B9F) ||
                //[x0BA3-x0BA4] 
                (0x0BA3 <= ci && ci <= 0x0BA4) ||
                //[x0BA8-x0BAA] 
                (0x0BA8 <= ci && ci <= 0x0BAA) ||
                //[x0BAE-x0BB5] 
                (0x0BAE <= ci && ci <= 0x0BB5) ||
                //[x0BB7-x0BB9] 
                (0x0BB7 <= ci && ci <= 0x0BB9) ||
                //[x0BBE-x0BC2] 
                (0x0BBE <= ci && ci <= 0x0BC2) ||
                //[x0BC6-x0BC8] 
                (0x0BC6 <= ci && ci <= 0x0BC8) ||
                //[x0BCA-x0BCD] 
                (0x0BCA <= ci && ci <= 0x0BCD) ||
                //[x0BD7]  
                (0x0BD7 <= ci && ci <= 0x0BD7) ||
                //[x0BE7-x0BEF]
                (0x0BE7 <= ci && ci <= 0x0BEF) ||
                //[x0C01-x0C03] 
                (0x0C01 <= ci && ci <= 0x0C03) ||
                //[x0C05-x0C0C] 
                (0x0C05 <= ci && ci <= 0x0C0C) ||
                //[x0C0E-x0C10] 
                (0x0C0E <= ci && ci <= 0x0C10) ||
                //[x0C12-x0C28] 
                (0x0C12 <= ci && ci <= 0x0C28) ||
                //[x0C2A-x0C33] 
                (0x0C2A <= ci && ci <= 0x0C33) ||
                //[x0C35-x0C39] 
                (0x0C35 <= ci && ci <= 0x0C39) ||
                //[x0C3E-x0C44] 
                (0x0C3E <= ci && ci <= 0x0C44) ||
                //[x0C46-x0C48] 
                (0x0C46 <= ci && ci <= 0x0C48) ||
                //[x0C4A-x0C4D] 
                (0x0C4A <= ci && ci <= 0x0C4D) ||
                //[x0C55-x0C56] 
                (0x0C55 <= ci && ci <= 0x0C56) ||
                //[x0C60-x0C61] 
                (0x0C60 <= ci && ci <= 0x0C61) ||
                //[x0C66-x0C6F] 
                (0x0C66 <= ci && ci <= 0x0C6F) ||
                //[x0C82-x0C83] 
                (0x0C82 <= ci && ci <= 0x0C83) ||
                //[x0C85-x0C8C] 
                (0x0C85 <= ci && ci <= 0x0C8C) ||
                //[x0C8E-x0C90] 
                (0x0C8E <= ci && ci <= 0x0C90) ||
                //[x0C92-x0CA8] 
                (0x0C92 <= ci && ci <= 0x0CA8) ||
                //[x0CAA-x0CB3] 
                (0x0CAA <= ci && ci <= 0x0CB3) ||
                //[x0CB5-x0CB9] 
                (0x0CB5 <= ci && ci <= 0x0CB9) ||
                //[x0CBE-x0CC4] 
                (0x0CBE <= ci && ci <= 0x0CC4) ||
                //[x0CC6-x0CC8] 
                (0x0CC6 <= ci && ci <= 0x0CC8) ||
                //[x0CCA-x0CCD] 
                (0x0CCA <= ci && ci <= 0x0CCD) ||
                //[x0CD5-x0CD6] 
                (0x0CD5 <= ci && ci <= 0x0CD6) ||
                //[x0CDE]  
                (0x0CDE <= ci && ci <= 0x0CDE) ||
                //[x0CE0-x0CE1] 
                (0x0CE0 <= ci && ci <= 0x0CE1) ||
                //[x0CE6-x0CEF] 
                (0x0CE6 <= ci && ci <= 0x0CEF) ||
                //[x0D02-x0D03] 
                (0x0D02 <= ci && ci <= 0x0D03) ||
                //[x0D05-x0D0C] 
                (0x0D05 <= ci && ci <= 0x0D0C) ||
                //[x0D0E-x0D10] 
                (0x0D0E <= ci && ci <= 0x0D10) ||
                //[x0D12-x0D28] 
                (0x0D12 <= ci && ci <= 0x0D28) ||
                //[x0D2A-x0D39] 
                (0x0D2A <= ci && ci <= 0x0D39) ||
                //[x0D3E-x0D43] 
                (0x0D3E <= ci && ci <= 0x0D43) ||
                //[x0D46-x0D48] 
                (0x0D46 <= ci && ci <= 0x0D48) ||
                //[x0D4A-x0D4D] 
                (0x0D4A <= ci && ci <= 0x0D4D) ||
                //[x0D57]  
                (0x0D57 <= ci && ci <= 0x0D57) ||
                //[x0D60-x0D61] 
                (0x0D60 <= ci && ci <= 0x0D61) ||
                //[x0D66-x0D6F] 
                (0x0D66 <= ci && ci <= 0x0D6F) ||
                //[x0E01-x0E2E] 
                (0x0E01 <= ci && ci <= 0x0E2E) ||
                //[x0E30-x0E3A] 
                (0x0E30 <= ci && ci <= 0x0E3A) ||
                //[x0E40-x0E4E] 
                (0x0E40 <= ci && ci <= 0x0E4E) ||
                //[x0E50-x0E59] 
                (0x0E50 <= ci && ci <= 0x0E59) ||
                //[x0E81-x0E82] 
                (0x0E81 <= ci && ci <= 0x0E82) ||
                //[x0E84]  
                (0x0E84 <= ci && ci <= 0x0E84) ||
                //[x0E87-x0E88] 
                (0x0E87 <= ci && ci <= 0x0E88) ||
                //[x0E8A]  
                (0x0E8A <= ci && ci <= 0x0E8A) ||
                //[x0E8D]  
                (0x0E8D <= ci && ci <= 0x0E8D) ||
                //[x0E94-x0E97] 
                (0x0E94 <= ci && ci <= 0x0E97) ||
                //[x0E99-x0E9F] 
                (0x0E99 <= ci && ci <= 0x0E9F) ||
                //[x0EA1-x0EA3] 
                (0x0EA1 <= ci && ci <= 0x0EA3) ||
                //[x0EA5]  
                (0x0EA5 <= ci && ci <= 0x0EA5) ||
                //[x0EA7]  
                (0x0EA7 <= ci && ci <= 0x0EA7) ||
                //[x0EAA-x0EAB] 
                (0x0EAA <= ci && ci <= 0x0EAB) ||
                //[x0EAD-x0EAE]
                (0x0EAD <= ci && ci <= 0x0EAE) ||
                //[x0EB0-x0EB9] 
                (0x0EB0 <= ci && ci <= 0x0EB9) ||
                //[x0EBB-x0EBD] 
                (0x0EBB <= ci && ci <= 0x0EBD) ||
                //[x0EC0-x0EC4] 
                (0x0EC0 <= ci && ci <= 0x0EC4) ||
                //[x0EC6]	
                (0x0EC6 <= ci && ci <= 0x0EC6) ||
                //[x0EC8-x0ECD] 
                (0x0EC8 <= ci && ci <= 0x0ECD) ||
                //[x0ED0-x0ED9] 
                (0x0ED0 <= ci && ci <= 0x0ED9) ||
                //[x0F18-x0F19] 
                (0x0F18 <= ci && ci <= 0x0F19) ||
                //[x0F20-x0F29] 
                (0x0F20 <= ci && ci <= 0x0F29) ||
                //[x0F35]  
                (0x0F35 <= ci && ci <= 0x0F35) ||
                //[x0F37]  
                (0x0F37 <= ci && ci <= 0x0F37) ||
                //[x0F39]  
                (0x0F39 <= ci && ci <= 0x0F39) ||
                //[x0F3E-x0F47] 
                (0x0F3E <= ci && ci <= 0x0F47) ||
                //[x0F49-x0F69] 
                (0x0F49 <= ci && ci <= 0x0F69) ||
                //[x0F71-x0F84] 
                (0x0F71 <= ci && ci <= 0x0F84) ||
                //[x0F86-x0F8B]
                (0x0F86 <= ci && ci <= 0x0F8B) ||
                //[x0F90-x0F95] 
                (0x0F90 <= ci && ci <= 0x0F95) ||
                //[x0F97]  
                (0x0F97 <= ci && ci <= 0x0F97) ||
                //[x0F99-x0FAD] 
                (0x0F99 <= ci && ci <= 0x0FAD) ||
                //[x0FB1-x0FB7] 
                (0x0FB1 <= ci && ci <= 0x0FB7) ||
                //[x0FB9]  
                (0x0FB9 <= ci && ci <= 0x0FB9) ||
                //[x10A0-x10C5] 
                (0x10A0 <= ci && ci <= 0x10C5) ||
                //[x10D0-x10F6] 
                (0x10D0 <= ci && ci <= 0x10F6) ||
                //[x1100]  
                (0x1100 <= ci && ci <= 0x1100) ||
                //[x1102-x1103] 
                (0x1102 <= ci && ci <= 0x1103) ||
                //[x1105-x1107] 
                (0x1105 <= ci && ci <= 0x1107) ||
                //[x1109]  
                (0x1109 <= ci && ci <= 0x1109) ||
                //[x110B-x110C] 
                (0x110B <= ci && ci <= 0x110C) ||
                //[x110E-x1112] 
                (0x110E <= ci && ci <= 0x1112) ||
                //[x113C]  
                (0x113C <= ci && ci <= 0x113C) ||
                //[x113E]  
                (0x113E <= ci && ci <= 0x113E) ||
                //[x1140]  
                (0x1140 <= ci && ci <= 0x1140) ||
                //[x114C]  
                (0x114C <= ci && ci <= 0x114C) ||
                //[x114E]  
                (0x114E <= ci && ci <= 0x114E) ||
                //[x1150]  
                (0x1150 <= ci && ci <= 0x1150) ||
                //[x1154-x1155] 
                (0x1154 <= ci && ci <= 0x1155) ||
                //[x1159]  
                (0x1159 <= ci && ci <= 0x1159) ||
                //[x115F-x1161] 
                (0x115F <= ci && ci <= 0x1161) ||
                //[x1163]  
                (0x1163 <= ci && ci <= 0x1163) ||
                //[x1165]  
                (0x1165 <= ci && ci <= 0x1165) ||
                //[x1167]  
                (0x1167 <= ci && ci <= 0x1167) ||
                //[x1169]  
                (0x1169 <= ci && ci <= 0x1169) ||
                //[x116D-x116E] 
                (0x116D <= ci && ci <= 0x116E) ||
                //[x1172-x1173] 
                (0x1172 <= ci && ci <= 0x1173) ||
                //[x1175]  
                (0x1175 <= ci && ci <= 0x1175) ||
                //[x119E]  
                (0x119E <= ci && ci <= 0x119E) ||
                //[x11A8]  
                (0x11A8 <= ci && ci <= 0x11A8) ||
                //[x11AB]  
                (0x11AB <= ci && ci <= 0x11AB) ||
                //[x11AE-x11AF] 
                (0x11AE <= ci && ci <= 0x11AF) ||
                //[x11B7-x11B8] 
                (0x11B7 <= ci && ci <= 0x11B8) ||
                //[x11BA]  
                (0x11BA <= ci && ci <= 0x11BA) ||
                //[x11BC-x11C2] 
                (0x11BC <= ci && ci <= 0x11C2) ||
                //[x11EB]  
                (0x11EB <= ci && ci <= 0x11EB) ||
                //[x11F0]  
                (0x11F0 <= ci && ci <= 0x11F0) ||
                //[x11F9]  
                (0x11F9 <= ci && ci <= 0x11F9) ||
                //[x1E00-x1E9B] 
                (0x1E00 <= ci && ci <= 0x1E9B) ||
                //[x1EA0-x1EF9] 
                (0x1EA0 <= ci && ci <= 0x1EF9) ||
                //[x1F00-x1F15] 
                (0x1F00 <= ci && ci <= 0x1F15) ||
                //[x1F18-x1F1D] 
                (0x1F18 <= ci && ci <= 0x1F1D) ||
                //[x1F20-x1F45] 
                (0x1F20 <= ci && ci <= 0x1F45) ||
                //[x1F48-x1F4D] 
                (0x1F48 <= ci && ci <= 0x1F4D) ||
                //[x1F50-x1F57] 
                (0x1F50 <= ci && ci <= 0x1F57) ||
                //[x1F59]  
                (0x1F59 <= ci && ci <= 0x1F59) ||
                //[x1F5B]  
                (0x1F5B <= ci && ci <= 0x1F5B) ||
                //[x1F5D]  
                (0x1F5D <= ci && ci <= 0x1F5D) ||
                //[x1F5F-x1F7D] 
                (0x1F5F <= ci && ci <= 0x1F7D) ||
                //[x1F80-x1FB4] 
                (0x1F80 <= ci && ci <= 0x1FB4) ||
                //[x1FB6-x1FBC] 
                (0x1FB6 <= ci && ci <= 0x1FBC) ||
                //[x1FBE]  
                (0x1FBE <= ci && ci <= 0x1FBE) ||
                //[x1FC2-x1FC4] 
                (0x1FC2 <= ci && ci <= 0x1FC4) ||
                //[x1FC6-x1FCC] 
                (0x1FC6 <= ci && ci <= 0x1FCC) ||
                //[x1FD0-x1FD3] 
                (0x1FD0 <= ci && ci <= 0x1FD3) ||
                //[x1FD6-x1FDB] 
                (0x1FD6 <= ci && ci <= 0x1FDB) ||
                //[x1FE0-x1FEC] 
                (0x1FE0 <= ci && ci <= 0x1FEC) ||
                //[x1FF2-x1FF4] 
                (0x1FF2 <= ci && ci <= 0x1FF4) ||
                //[x1FF6-x1FFC] 
                (0x1FF6 <= ci && ci <= 0x1FFC) ||
                //[x20D0-x20DC]
                (0x20D0 <= ci && ci <= 0x20DC) ||
                //[x20E1]
                (0x20E1 <= ci && ci <= 0x20E1) ||
                //[x2126]  
                (0x2126 <= ci && ci <= 0x2126) ||
                //[x212A-x212B] 
                (0x212A <= ci && ci <= 0x212B) ||
                //[x212E]  
                (0x212E <= ci && ci <= 0x212E) ||
                //[x2180-x2182]
                (0x2180 <= ci && ci <= 0x2182) ||
                //[x3005]  
                (0x3005 <= ci && ci <= 0x3005) ||
                //[x3007]  
                (0x3007 <= ci && ci <= 0x3007) ||
                //[x3021-x302F]
                (0x3021 <= ci && ci <= 0x302F) ||
                //[x3031-x3035]
                (0x3031 <= ci && ci <= 0x3035) ||
                //[x3041-x3094]
                (0x3041 <= ci && ci <= 0x3094) ||
                //[x3099-x309A]
                (0x3099 <= ci && ci <= 0x309A) ||
                //[x309D-x309E]
                (0x309D <= ci && ci <= 0x309E) ||
                //[x30A1-x30FA]
                (0x30A1 <= ci && ci <= 0x30FA) ||
                //[x30FC-x30FE]
                (0x30FC <= ci && ci <= 0x30FE) ||
                //[x3105-x312C]
                (0x3105 <= ci && ci <= 0x312C) ||
                //[x4E00-x9FA5]
                (0x4E00 <= ci && ci <= 0x9FA5) ||
                //[xAC00-xD7A3]
                (0xAC00 <= ci && ci <= 0xD7A3)
                )
                )
            {
                // Any single matching range admits the character, as in the starting test.
                return true;
            }
            // Whitespace, '(', '>', '|', quotes and a second colon all end up here, and the DTD
            // scanners use that as the end of a name.
            return false;
        }
        #endregion //private test character validity functions

        #region public methods

        /// <summary>
        /// gets all the attributes of the passed tagname
        /// </summary>
        /// <param name="tagname">a name of a processed tag</param>
        /// <returns> a string list of found tagnames or empty list</returns>
        public List<string> GetTagAttributes(string tagname)
        {
            // The result lists names in first-seen order, and an unknown tag name gives an empty
            // list rather than null.
            List<string> attrib = new();
            // Visits every tag rather than doing a lookup, because the list may hold several
            // entries for one element name, one per ELEMENT or ATTLIST declaration, each with its
            // own attributes.
            foreach (XmlTag_v2 tmp in taglist)
            {
                // string equality is ordinal and case-sensitive, so tei does not match TEI.
                if (tmp.Name == tagname)
                {
                    List<string> tagAttribs = tmp.GetAttributeNames();
                    foreach (string ta in tagAttribs)
                    {
                        // Keeps duplicates out of the merge: two ATTLISTs that both declare n for
                        // TEI return n once.
                        if (!attrib.Contains(ta))
                        {
                            attrib.Add(ta);
                        }
                    }
                }
            }
            // Callers get a new list on each call, so changing it does not affect the stored tags.
            return attrib;
        }

        /// <summary>
        /// returns the information whether the process was successful 
        /// or not.
        /// </summary>
        public bool SuccessfulParse
        {
            // Starts true and is only ever set to false, during construction. One problem anywhere
            // in the file makes it false, while the tags found before and after the problem remain
            // available.
            get { return successfulProcess; }
        }

        #endregion //public methods
    }
}
