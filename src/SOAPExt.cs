/*
 * Puts an in-memory buffer between a web method and the SOAP stream. ChainStream keeps the
 * framework's stream and returns a fresh MemoryStream, so it must run before ProcessMessage
 * touches either field. Incoming XML is parsed off the wire and rewritten into the buffer, and
 * outgoing text is copied from the buffer back to the wire. The attribute supplies the Name that
 * Initialize stores.
 */
using System;
using System.IO;
using System.Web.Services.Protocols;

namespace WSSConnector
{
	public class SOAPExt : SoapExtension
	{
		private Stream mWireStream;
		private Stream mApplicationStream;
		private string mstrName;

		public override Object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attr)
		{
			return attr;
		}

		public override Object GetInitializer(Type serviceType)
		{
			return serviceType;
		}

		public override void Initialize(object initializer)
		{
			mstrName = ((SOAPExtAttribute)initializer).Name;
		}

		public override Stream ChainStream(Stream stream)
		{
			mWireStream = stream;
			mApplicationStream = new MemoryStream();
			return mApplicationStream;
		}

		public override void ProcessMessage(SoapMessage message)
		{
			StreamWriter sw = null;
			StreamReader sr = null;

			string strSoap;
			System.Xml.XmlDocument xdoc;

			switch(message.Stage)
			{
				case SoapMessageStage.BeforeDeserialize:
					sw = new StreamWriter(mApplicationStream);
					xdoc = new System.Xml.XmlDocument();
					// The buffer gets the markup as XmlDocument re-emits it, not the incoming
					// bytes unchanged.
					xdoc.Load(mWireStream);

					strSoap = xdoc.InnerXml;
					sw.Write(strSoap);

					sw.Flush();
					// Rewinds so the deserializer reads the buffer from its start rather than its
					// end.
					mApplicationStream.Position = 0;

					break;
				case SoapMessageStage.AfterSerialize:
					// set position to begining of stream
					mApplicationStream.Position = 0;
					// The framework has already written the serialized response into the buffer.
					sr = new StreamReader(mApplicationStream);
					strSoap = sr.ReadToEnd();

					sw = new StreamWriter(mWireStream);
					sw.Write(strSoap);

					sw.Flush();

					break;
			}

		}
	}

	/// <summary>
	/// Puts SOAPExt into the pipeline of the web method that carries it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class SOAPExtAttribute : SoapExtensionAttribute
	{
		private string mstrName;
		private int mPriority;

		public override Type ExtensionType
		{
			get { return typeof(SOAPExt); }
		}

		public override int Priority
		{
			get { return mPriority; }
			set { mPriority = value; }
		}

		public string Name
		{
			get { return mstrName; }
			set { mstrName = value; }
		}
	}
}
