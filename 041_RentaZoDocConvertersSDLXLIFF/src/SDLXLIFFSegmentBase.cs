/*
 * Holds a segment's comment and review marker lists, plus flags recording whether track-change or
 * TQA data was found.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverters.SDLXLIFF
{
    public class SDLXLIFFSegmentBase
    {
        public List<SDLXLIFFMrkComment> Comments { get; set; }
        public List<SDLXLIFFMrkReview> Reviews { get; set; }

        public bool TrackChangeFound = false;
        public bool TQAFound = false;
    }
}
