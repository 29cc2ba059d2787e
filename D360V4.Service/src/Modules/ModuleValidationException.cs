/*
 * Exception that turns a list of module validation errors into one message: a fixed heading, then
 * each error on its own line. With errors "A" and "B", the message is the heading, a newline, A, a
 * newline, B.
 */
using System;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
	public class ModuleValidationException : Exception 
	{
		public ModuleValidationException(List<string> theValidationErrors) : base(ComposeErrorText(theValidationErrors)) {}
		
		private static string ComposeErrorText(List<string> theValidationErrors)
		{
			string text = "The following validation errors was encountered:";
			// An empty list yields only the heading. A null list makes this foreach throw
			// NullReferenceException while the base constructor's argument is being built.
			foreach(string errorMessage in theValidationErrors)
			{
				text += System.Environment.NewLine + errorMessage;
			}
			return text;
		}
	}
}
