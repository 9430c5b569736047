using System;
using System.Windows.Forms;

namespace WebServiceGenericTool
{
    /// <summary>
    /// Shared helpers: error display, text to value conversion and object creation.
    /// </summary>
    public static class Helper
    {
        public static void displayError(Exception e)
        {
            displayError(e.Message);
        }

        /// <summary>
        /// Shows the error unless it is of one of the types given.
        /// </summary>
        public static void displayError(Exception e, params Type[] typesNotShown)
        {
            if (Array.IndexOf(typesNotShown, e.GetType()) < 0)
            {
                displayError(e);
            }
        }

        public static void displayError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Converts a value, usually the text typed in, to the type given. Enums are taken by name.
        /// A value that does not fit the type throws FormatException.
        /// </summary>
        public static object changeObjectType(Type type, object value)
        {
            if (type == null || value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                try
                {
                    return Enum.Parse(type, value.ToString().Trim());
                }
                catch (ArgumentException)
                {
                    throw new FormatException();
                }
            }
            return Convert.ChangeType(value, type);
        }

        /// <summary>
        /// Cuts the text to at most maxLength characters.
        /// </summary>
        public static string TrimString(string text, int maxLength)
        {
            return text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        /// <summary>
        /// A new instance of the type through its parameterless constructor; an empty string for
        /// string.
        /// </summary>
        public static object invokeConstructor(Type type)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            return Activator.CreateInstance(type);
        }
    }
}
