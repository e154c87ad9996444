using System;

namespace CoreLibrary
{
    /// <summary>
    /// The exceptions that App's handler treats as recoverable: it warns and the program goes on.
    /// </summary>
    public class LoadException : Exception
    {
        public LoadException(string message) : base(message) { }
    }

    public class SaveException : Exception
    {
        public SaveException(string message) : base(message) { }
    }

    /// <summary>
    /// A map file that can't be decoded, or an image or frame whose size differs from the first.
    /// </summary>
    public class ImageReadException : Exception
    {
        public ImageReadException(string message) : base(message) { }
        public ImageReadException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class StackWriteException : Exception
    {
        public StackWriteException(string message) : base(message) { }
    }

    public class StackDeleteException : Exception
    {
        public StackDeleteException(string message) : base(message) { }
    }
}
