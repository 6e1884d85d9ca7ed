namespace System.Windows.Forms
{
    /// <summary>
    /// A column header button of the term extraction screen's candidate list (in no part; written from its
    /// callers, TEXControl's designer): a plain button that, when made not clickable (the status column),
    /// takes no focus and raises no Click.
    /// </summary>
    public class CustomButton : Button
    {
        private readonly bool clickable;

        public CustomButton(bool clickable)
        {
            this.clickable = clickable;
            SetStyle(ControlStyles.Selectable, clickable);
        }

        protected override void OnClick(EventArgs e)
        {
            if (clickable)
                base.OnClick(e);
        }
    }
}
