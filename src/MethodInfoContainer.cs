/*
 * Holds a reflected method with the object it is called on and one value holder per parameter, so
 * the call can be made later; invoke pairs each parameter with the holder at the same index to
 * build the arguments.
 */
namespace WebServiceGenericTool {
    using System.Windows.Forms;
    using System.Web.Services.Protocols;
    using System.Web.Services.Description;
    using System.Reflection;

    public class MethodInfoContainer {
        public ParameterInfo[] methodParams;
        public WebServParamContainer[] methodParamValues;
        public object serviceObj;
        public MethodInfo methodInfo;

        public MethodInfoContainer(ParameterInfo[] methodParams, WebServParamContainer[] methodParamValues, object serviceObj, MethodInfo methodInfo) {
            this.methodParams = methodParams;
            this.methodParamValues = methodParamValues;
            this.serviceObj = serviceObj;
            this.methodInfo = methodInfo;
        }

        /// <summary>
        /// Calls the method on the proxy; a parameter that is not active is passed as null.
        /// </summary>
        public object invoke() {
            // Sized by methodParams, so methodParamValues needs at least as many entries, or
            // indexing throws IndexOutOfRangeException.
            object[] values = new object[methodParams.Length];
            for(int i = 0; i < methodParams.Length; i++) {
                values[i] = methodParamValues[i].Active ? methodParamValues[i].Value : null;
            }
            // An exception thrown inside the called method arrives wrapped in a
            // TargetInvocationException.
            return methodInfo.Invoke(serviceObj, values);
        }
    }
}
