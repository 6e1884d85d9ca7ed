/*
 * Wraps an Excel Shape with read-only size and visibility, its text frame and its group members.
 * Visible converts the Office tri-state value to MsoTriStateWrapper by a numeric cast.
 */
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class ShapeWrapper
	{
		private readonly Shape shape;

		public ShapeWrapper(Shape shape)
		{
			this.shape = shape;
		}

		public TextFrameWrapper TextFrame
		{
			get { return new TextFrameWrapper(shape.TextFrame); }
		}

		public MsoTriStateWrapper Visible
		{
			get { return shape.Visible.ToWrapper(); }
		}

		public float Height
		{
			get { return shape.Height; }
		}

		public float Width
		{
			get { return shape.Width; }
		}

		public GroupShapesWrapper GroupItems
		{
			get { return new GroupShapesWrapper(shape.GroupItems); }
		}
	}
}
