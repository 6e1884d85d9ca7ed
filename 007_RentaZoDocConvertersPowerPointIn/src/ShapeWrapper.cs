/*
 * Wraps one shape and exposes its type, text-effect format, text frame, table and group items,
 * wrapping each COM child anew on every read. Type and HasTextFrame come back as wrapper enums by
 * numeric cast. TextFrame, Table and GroupItems call the interop property with no check of Type or
 * HasTextFrame here.
 */
using System;

namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class ShapeWrapper
    {
        private readonly MsPPT9.Interop.Shape shape;

        public ShapeWrapper(MsPPT9.Interop.Shape shape)
        {
            this.shape = shape;
        }

        public MsoShapeTypeWrapper Type
        {
            get { return shape.Type.ToWrapper(); }
        }

        public TextEffectFormatWrapper TextEffect
        {
            get { return new TextEffectFormatWrapper(shape.TextEffect); }
        }

        public MsoTriStateWrapper HasTextFrame
        {
            get { return shape.HasTextFrame.ToWrapper(); }
        }

        public TextFrameWrapper TextFrame
        {
            get { return new TextFrameWrapper(shape.TextFrame); }
        }

        public TableWrapper Table
        {
            get { return new TableWrapper(shape.Table); }
        }

        public GroupItemsWrapper GroupItems
        {
            get { return new GroupItemsWrapper(shape.GroupItems); }
        }
    }
}
