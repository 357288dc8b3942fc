/*
 * Builds plain exceptions carrying the default file- or directory-not-found message with the path
 * appended in brackets.
 */
using System;
using System.IO;

namespace Real{
	public class ErrException{
		public static Exception GetFileNotFound(string pPath) => new Exception(new FileNotFoundException().Message + "[" + pPath + "]");

		public static Exception GetDirectoryNotFound(string pPath) => new Exception(new System.IO.DirectoryNotFoundException().Message + "[" + pPath+"]");
	}
}
