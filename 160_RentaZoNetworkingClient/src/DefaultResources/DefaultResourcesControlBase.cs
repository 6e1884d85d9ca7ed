/*
 * Base user control for default-resource editors. OnInit, OnClose and RefreshResourceList throw
 * ApplicationException unless a derived control overrides them, so hosts calling them need a
 * subclass. ServerUrl is a plain overridable property.
 */
using System;
using System.Windows.Forms;

using RentaZo.Utils.Gui;

namespace RentaZo.Networking.Client.DefaultResources
{
    [NonLocalized]
    public partial class DefaultResourcesControlBase : UserControl
    {
        public DefaultResourcesControlBase()
        {
            InitializeComponent();
        }

        public virtual void OnInit()
        {
            throw new ApplicationException("Must override OnInit()");
        }

        public virtual void OnClose()
        {
            throw new ApplicationException("Must override OnClose()");
        }

        public virtual string ServerUrl { get; set; }

        public virtual void RefreshResourceList()
        {
            throw new ApplicationException("Must override RefreshResourceList()");
        }
    }
}
