/*
 * Exception raised by the CSV loaders when a file or download fails.
 */
using System;
using UnityEngine;

namespace AS
{
    public class DataParserException : ApplicationException
    {
        public DataParserException() : base() { }
        public DataParserException(string message) : base(message) { }
    }
}
