/*
 * Exception with the three standard constructors, each passing its arguments straight to
 * Exception.
 */
using System;
namespace ObdeNix
{
	public class AssertException : Exception
	{
		public AssertException() : base(){
		}

		public AssertException(String message) : base(message){
		}

		public AssertException(String message, Exception inner) : base(message, inner){
		}
	}
}
