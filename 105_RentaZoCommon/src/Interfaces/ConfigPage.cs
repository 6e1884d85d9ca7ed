namespace RentaZo.Common.Interfaces
{
	public delegate void ControlChangedDelegate(object sender);


	/// <summary>
	/// Settings page contract: Init fills the controls, Apply stores the values, and OnClose runs
	/// when the page is closed.
	/// </summary>
	public interface IConfigPage
	{
		void Init();
		void Apply();
		bool Initialized { get; }
		bool IsValid { get; }
		void OnClose();
	}

    /// <summary>
    /// Provide an additional interface for the use of rentaZo for configuring the GUI
    /// It means that if a plugin provides an implementation of this interface, then its implementation of IConfigPage may have different
    /// behaviour, takinginto accoount that the config page will be used in this context. One example (and initial reason for adding
    /// this interface) is to make sure messagebox handling makes sense - eg. if the user clixks Yes, it only means the user wants
    /// to move to the next page, but does NOT mean that the user agrees with all the details, because validation for these details
    /// will happen later.
    /// </summary>
    public interface IConfigPage2 : IConfigPage
    {
        /// <summary>
        /// Raised when a control on the page is edited, so the host can track unsaved changes.
        /// </summary>
        event ControlChangedDelegate ControlChanged;
        bool IsChanged { get; }
        /// <summary>
        /// Lets the page refuse navigation away; answering yes here only permits leaving, and full
        /// validation happens later.
        /// </summary>
        bool ValidateLeavePage();
        void ResetChangedAndInitialized();
        bool AlwaysInitMode { get; set; }

        void SelectForURIProcessing(string address);
    }
}
