using System;
using System.Reflection;

namespace WebServiceGenericTool
{
    /// <summary>
    /// Holds the value edited for one method parameter, and whether it takes part in the call.
    /// </summary>
    public class WebServParamContainer
    {
        private ParameterInfo _paramInfo;
        private object _Value = null;
        private bool _Active = false;

        public WebServParamContainer(ParameterInfo paramInfo)
        {
            _paramInfo = paramInfo;
        }

        public bool isPrimitive
        {
            get { return _paramInfo.ParameterType.IsPrimitive; }
        }

        /// <summary>
        /// The value can be typed in: primitives, strings, enums and other simple types.
        /// </summary>
        public bool isWritable
        {
            get { return isSimpleType(_paramInfo.ParameterType); }
        }

        /// <summary>
        /// Inactive parameters are passed as null.
        /// </summary>
        public bool Active
        {
            get { return _Active; }
            set { _Active = value; }
        }

        public object Value
        {
            get { return _Value; }
        }

        /// <summary>
        /// Converts and stores the value, then runs the actions in order. A value of the wrong
        /// format is refused with a message and the previous value stays.
        /// </summary>
        public void setValue(object value, params EmptyActionDelegate[] actions)
        {
            try
            {
                _Value = Helper.changeObjectType(_paramInfo.ParameterType, value);
                foreach (EmptyActionDelegate emptyAction in actions)
                {
                    emptyAction();
                }
            }
            catch (FormatException)
            {
                Helper.displayError(String.Format("Incorrect format of parameter, it should be compatible with {0}", _paramInfo.ParameterType.Name));
            }
            catch (Exception e)
            {
                Helper.displayError(e);
            }
        }

        public static bool isSimpleType(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime);
        }
    }
}
