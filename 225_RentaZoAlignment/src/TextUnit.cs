/*
 * Holds a text unit's index and length, a NoPrevUnit flag that defaults to false, and untyped
 * lists of anchor candidate points and anchors.
 */
using System;
using RentaZo.Common;
using RentaZo.TranslationMemory;
using System.Collections;

namespace RentaZo.Alignment
{
    // Text Unit Class.
    public class TextUnit 
    {
	    public int Index;
        public int Length;
        public bool NoPrevUnit = false;

        public ArrayList AnchorCandidatePoints = new ArrayList();
        public ArrayList Anchors = new ArrayList();
    }
}
