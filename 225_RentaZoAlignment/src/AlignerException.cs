/*
 * An aligner exception that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace RentaZo.Alignment
{
	public class AlignerException : ApplicationException
	{
		public AlignerException( string msg ) : base( msg ) {}
        public AlignerException(string msg, Exception ex) : base(msg, ex) { }
	}
}
