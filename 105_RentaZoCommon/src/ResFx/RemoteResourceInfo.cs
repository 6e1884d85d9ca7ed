/*
 * Serializable holder for a resource URL; Clone returns a new instance with the same URL string,
 * so setting the clone's Url leaves the original untouched.
 */
using System;

namespace RentaZo.Common.ResFx
{
    [Serializable()]
	public class RemoteResourceInfo
	{
		private string url;

		public RemoteResourceInfo( string url )
		{
			this.url = url;
		}

        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }

		public RemoteResourceInfo Clone()
		{
			return new RemoteResourceInfo(url);
		}
	}
}
