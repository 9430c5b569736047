using System;
using System.IO;
using System.Web.Services.Protocols;

namespace WebServiceGenericTool
{
    /// <summary>
    /// Saves the SOAP request as sent and the reply as received to two files in the temporary
    /// folder. The generated proxy methods carry TraceExtensionAttribute, added when the proxy is
    /// compiled.
    /// </summary>
    public class TraceExtension : SoapExtension
    {
        public static readonly string InputFile = Path.Combine(Path.GetTempPath(), "WebServTraceInput.xml");
        public static readonly string OutputFile = Path.Combine(Path.GetTempPath(), "WebServTraceOutput.xml");

        private Stream _wireStream;
        private Stream _chainedStream;

        public override Stream ChainStream(Stream stream)
        {
            _wireStream = stream;
            _chainedStream = new MemoryStream();
            return _chainedStream;
        }

        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            return null;
        }

        public override object GetInitializer(Type serviceType)
        {
            return null;
        }

        public override void Initialize(object initializer)
        {
        }

        public override void ProcessMessage(SoapMessage message)
        {
            switch (message.Stage)
            {
                case SoapMessageStage.AfterSerialize:
                    // The request is written to the file, then passed on to the wire.
                    saveStream(_chainedStream, InputFile);
                    _chainedStream.CopyTo(_wireStream);
                    break;
                case SoapMessageStage.BeforeDeserialize:
                    // The reply is read from the wire, saved, then handed to the deserializer.
                    _wireStream.CopyTo(_chainedStream);
                    saveStream(_chainedStream, OutputFile);
                    break;
            }
        }

        private static void saveStream(Stream stream, string fileName)
        {
            stream.Position = 0;
            using (FileStream file = File.Create(fileName))
            {
                stream.CopyTo(file);
            }
            stream.Position = 0;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class TraceExtensionAttribute : SoapExtensionAttribute
    {
        private int _priority = 0;

        public override Type ExtensionType
        {
            get { return typeof(TraceExtension); }
        }

        public override int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }
    }
}
