using System;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Controls
{
    /// <summary>
    /// Wraps a Windows Forms Form so it can be handled through IParentForm alongside WPF windows.
    /// Equality and hash code follow the wrapped form, not the ID.
    /// </summary>
    [Serializable]
    public class ParentForm : IParentForm, IWin32Window
    {
        private Form wrappedForm;
        private Guid id;

        /// <summary>
        /// Do not instantiate this class directly, use <see cref="CreateParentForm(Form)"/>
        /// </summary>
        private ParentForm(Form formToWrap)
            : this(formToWrap, Guid.Empty)
        {
        }

        /// <summary>
        /// Subscribes to FormClosed at once, so the form keeps the wrapper reachable until it
        /// closes. formToWrap must not be null; the factory methods filter null out first.
        /// </summary>
        private ParentForm(Form formToWrap, Guid id)
        {
            wrappedForm = formToWrap;
            this.id = id;

            wrappedForm.FormClosed += new FormClosedEventHandler(wrappedForm_FormClosed);
        }

        /// <summary>
        /// Raises Closed with the stored ID after the form has closed, not before. It then
        /// detaches, so the handler runs at most once per wrapper.
        /// </summary>
        private void wrappedForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (Closed != null)
            {
                Closed(id);
            }
            wrappedForm.FormClosed -= new FormClosedEventHandler(wrappedForm_FormClosed);
        }

        /// <summary>
        /// Wraps a form instance into a ParentForm instance.
        /// </summary>
        /// <param name="formToWrap"></param>
        /// <returns></returns>
        public static ParentForm CreateParentForm(Form formToWrap, Guid id)
        {
            // A null form yields a null wrapper instead of an exception, and callers get null
            // back.
            if (formToWrap == null)
            {
                return null;
            }
            return new ParentForm(formToWrap, id);
        }

        /// <summary>
        /// Warps a form instance into a ParentForm instance, with <see cref="System.Guid.Empty"/> as <see cref="ID"/>
        /// </summary>
        /// <param name="formToWrap"></param>
        /// <returns></returns>
        public static ParentForm CreateParentForm(Form formToWrap)
        {
            return CreateParentForm(formToWrap, Guid.Empty);
        }

        #region public properties

        /// <summary>
        /// Has no performance overhead, same as <see cref="IWin32Window.Handle"/>
        /// </summary>
        public IntPtr Handle 
        { 
            // Reading Handle forces creation of the native window if it does not exist yet.
            get { return wrappedForm.Handle; }
        }

        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Height"/>
        /// </summary>
        public System.Int32 Height
        {
            get { return wrappedForm.Height; }
        }

        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Width"/>
        /// </summary>
        public System.Int32 Width
        {
            get { return wrappedForm.Width; }
        }
        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Bottom"/>
        /// </summary>
        public System.Int32 Bottom
        {
            get { return wrappedForm.Bottom; }
        }
        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Top"/>
        /// </summary>
        public System.Int32 Top
        {
            get { return wrappedForm.Top; }
        }
        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Left"/>
        /// </summary>
        public System.Int32 Left
        {
            get { return wrappedForm.Left; }
        }
        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Right"/>
        /// </summary>
        public System.Int32 Right
        {
            get { return wrappedForm.Right; }
        }
        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Enabled"/>
        /// </summary>
        public Boolean Enabled
        {
            get { return wrappedForm.Enabled; }
            set { wrappedForm.Enabled = value; }
        }
        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.IsDisposed"/>
        /// </summary>
        public Boolean IsDisposed
        {
            get { return wrappedForm.IsDisposed; }
        }

        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Visible"/>
        /// </summary>
        public Boolean Visible
        {
            get { return wrappedForm.Visible; }
        }
        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.InvokeRequired"/>
        /// </summary>
        public bool InvokeRequired
        {
            get { return wrappedForm.InvokeRequired; }
        }
        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.WindowState"/>
        /// </summary>
        public FormWindowState WindowState
        {
            get { return wrappedForm.WindowState; }
            set { wrappedForm.WindowState = value; }
        }

        /// <summary>
        /// Has no performance overhead, same as <see cref="IParentForm.TopMost"/>
        /// </summary>
        public bool TopMost
        {
            get { return wrappedForm.TopMost; }
            set { wrappedForm.TopMost = value; }
        }
        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Cursor"/>
        /// </summary>
        public Cursor Cursor
        {
            get { return wrappedForm.Cursor; }
            set { wrappedForm.Cursor = value; }
        }

        /// <summary>
        /// Stores the ID for the wrapped form. This makes all maintainance with opened forms easier, because there's no way to tell which form is a particular <see cref="SplashForm"/>.
        /// </summary>
        public Guid ID
        {
            // Set only at construction. Wrappers built through CreateParentForm(Form) carry
            // Guid.Empty, so several of them can share this ID.
            get { return this.id; }
        }
        #endregion

        /// <summary>
        /// Returns the hash code of the wrapped form.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Two wrappers around the same form with different IDs hash and compare alike, because
            // the ID takes no part in equality.
            return wrappedForm.GetHashCode();
        }

        /// <summary>
        /// Implementation of <see cref="object.Equals(object)"/>. Two instances are equal, when their wrapped forms are equal.
        /// </summary>
        /// <param name="obj">The object to compare to</param>
        /// <returns>true if the passed object is equal to this one, else false.</returns>
        public override bool Equals(object obj)
        {
            if (obj is ParentForm)
            {
                return this.wrappedForm.Equals((obj as ParentForm).wrappedForm);
            }
            else
            {
                // A bare Form is compared directly, so the wrapper equals the very form it holds
                // and nothing else.
                return this.wrappedForm.Equals(obj);
            }
        }

        /// <summary>
        /// Checks if the passed two controls denote the same Form.
        /// </summary>
        /// <param name="p1">The first parent form</param>
        /// <param name="p2">The second parent form</param>
        /// <returns>true if all controls encapsulated in ParentForms are the equal, else false.</returns>
        public static bool operator ==(ParentForm p1, ParentForm p2)
        {
            // Handles two nulls and the same instance before dereferencing either side.
            if (ReferenceEquals(p1, p2))
            {
                return true;
            }
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
            {
                return false;
            }
            // Reference comparison of the wrapped forms, which agrees with Equals because Form
            // does not override equality.
            return p1.wrappedForm == p2.wrappedForm;
        }

        /// <summary>
        /// Checks if the passed two controls denote different forms.
        /// </summary>
        /// <param name="p1">The first parent form</param>
        /// <param name="p2">The second parent form</param>
        /// <returns>true if the encapsulated controls are not equal, else false.</returns>
        public static bool operator !=(ParentForm p1, ParentForm p2)
        {
            return !(p1 == p2);
        }

        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Activate"/>
        /// </summary>
        public void Activate()
        {
            wrappedForm.Activate();            
        }

        /// <summary>
        /// Has no performance overhead, same as <see cref="Form.Close"/>
        /// </summary>
        public void Close()
        {
            wrappedForm.Close();
        }


        /// <summary>
        /// Has no performance overhead, but if you need a two-way communication between the parent form and the child form, or you are using some form of MT mechanism, then use <see cref="InvokeHelper.SyncInvoke(Control, Action)"/> directly instead.
        /// Use it, if you need to synchronously invoke the method on the parent form.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        /// <returns></returns>
        public bool SyncInvoke(Action action)
        {
            // Runs action on the thread that owns the wrapped form and passes InvokeHelper's
            // result through unchanged.
            return InvokeHelper.SyncInvoke(wrappedForm, action);
        }

        /// <summary>
        /// Has no performance overhead, but if you need a two-way communication between the parent form and the child form, or you are using some form of MT mechanism, then use <see cref="InvokeHelper.AsyncInvoke(Control, Action)"/> directly instead.
        /// Use it, if you need to asynchronously invoke the method on the parent form.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        /// <returns></returns>
        public void AsyncInvoke(Action action)
        {
            InvokeHelper.AsyncInvoke(wrappedForm, action);
        }
        /// <summary>
        /// Has no performance overhead, same as Focus <see cref="Control.Focus"/>
        /// </summary>
        public Boolean Focus()
        {
            return wrappedForm.Focus();
        }
        /// <summary>
        /// Has no performance overhead, same as Show <see cref="Form.Show"/>
        /// </summary>
        public void Show()
        {
            wrappedForm.Show();
        }
        /// <summary>
        /// Has no performance overhead, same as Help.ShowHelp <see cref="Help.ShowHelp(Control, string, string)"/>
        /// </summary>
        public void ShowHelp(string url, string keyword)
        {
            // The wrapped form is the parent of the help window, while ParentWindow passes null
            // here.
            Help.ShowHelp(this.wrappedForm, url, keyword);
        }
        /// <summary>
        /// Has no performance overhead, same as Help.ShowHelp <see cref="Help.ShowHelp(Control, string, HelpNavigator)"/>
        /// </summary>
        public void ShowHelp(string url, HelpNavigator hn)
        {
            Help.ShowHelp(this.wrappedForm, url, hn);
        }

        /// <summary>
        /// Gets the Form, this instance has wrapped.
        /// </summary>
        /// <returns>The wrapped Form instance</returns>
        public Form AsForm()
        {
            // Returns the form itself, so anything done through it bypasses the wrapper.
            // ParentWindow throws here instead.
            return this.wrappedForm;
        }

        /// <summary>
        /// Sets a parent form to the specified form.
        /// </summary>
        /// <param name="f">The form to set</param>
        public void SetAsOwner(Form f)
        {
            // Makes the wrapped form the owner of f, so f stays above it and is minimized and
            // closed together with it.
            f.Owner = this.wrappedForm;
        }

        /// <summary>
        /// Occurs, when the parent form is about to close.
        /// </summary>
        public event ParentFormClosedDelegate Closed;
    }
}
