/*
 * A serializable list of ProjectDeliverError items that adds nothing to List.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject.CustomerPortal
{
    [Serializable]
    public class ProjectDeliverErrorCollection : List<ProjectDeliverError>
    {
    }
}
