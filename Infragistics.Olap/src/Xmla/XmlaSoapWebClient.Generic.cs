using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Infragistics.Olap.Xmla
{
	public class XmlaSoapWebClient<T> : XmlaSoapWebClient where T : class, IXmlaMethodResult
	{
		#region Private Members

		private WebClient _webClient;

		#endregion //Private Members

		#region Constructor

		public XmlaSoapWebClient(Uri serverUri)
		{
			_webClient = new WebClient();
			_webClient.UploadStringCompleted += RequestAsyncCompleted;
			this.ServerUri = serverUri;
		}

		#endregion //Constructor

		#region Events 

		public event EventHandler<RequestCompletedEventArgs<T>> RequestCompleted;

		#endregion //Events

		#region Properties
		#region Public
		
		/// <summary>
		/// Returns or sets client credentials.
		/// </summary>
		public NetworkCredential Credentials { get; set; }

		#endregion //Public
		#region Private

		/// <summary>
		/// Returns remote http server uri.
		/// </summary>
		public Uri ServerUri { get; private set; }
		#endregion //Private

		#endregion //Properties

		#region Methods
		#region Public
		/// <summary>
		/// Performs web service method.
		/// </summary>
		/// <param name="xmlaSoapMethod">XML/A method to perform.</param>
		public void RequestAsync(IXmlaSoapMethod xmlaSoapMethod)
		{
			RequestAsync(xmlaSoapMethod, null);
		}

		/// <summary>
		/// Performs web service method passing some user data for response.
		/// </summary>
		/// <param name="xmlaSoapMethod">XML/A method to perform.</param>
		/// <param name="userData">User data.</param>
		public void RequestAsync(IXmlaSoapMethod xmlaSoapMethod, object userData)
		{
			var message = new XmlaSoapMessageBuilder { XmlaMethod = xmlaSoapMethod }.Build();

			// When the prefix is not registered the request is silently skipped and
			// RequestCompleted is never raised.
			if (RegisterPrefix(ServerUri.AbsoluteUri))
			{
				// A WebClient runs one request at a time, so a request made while the last one is
				// still running takes a new one; the busy one still reports to this client.
				if (_webClient.IsBusy)
				{
					_webClient = new WebClient();
					_webClient.UploadStringCompleted += RequestAsyncCompleted;
				}

				if (Credentials != null)
				{
					_webClient.Credentials = Credentials;
				}
				else
				{
					// Clears explicit credentials left over from an earlier call before falling
					// back to the current user's defaults.
					_webClient.Credentials = null;
					_webClient.UseDefaultCredentials = true;
				}

				_webClient.Headers["Content-Type"] = "text/xml";
				// userData comes back as UserState in the completion args so callers can match
				// replies to requests.
				_webClient.UploadStringAsync(ServerUri, null, message, userData);
			}
		}
		#endregion //Public
		#region Protected
		protected virtual void OnRequestCompleted(RequestCompletedEventArgs<T> args)
		{
			if (this.RequestCompleted != null)
			{
				this.RequestCompleted(this, args);
			}
		}
		#endregion //Protected

		#endregion //Methods

		#region Event Handlers
		private void RequestAsyncCompleted(object sender, UploadStringCompletedEventArgs e)
		{
			OnRequestCompletedImpl(e);
		}
		#endregion //Event Handlers

		#region Helpers
		private void OnRequestCompletedImpl(UploadStringCompletedEventArgs e)
		{
			T result = null;
			Exception exception = null;

			if (e.Error == null)
			{
				try
				{
				var fault = FindFaultElement(e.Result);

				if (fault != null)
				{
					// we have to perform message slicing firstly,
					// because soap fault message is not well-formed.
					var message = Message.CreateMessage(MessageVersion.Soap11, null, fault);
					// int.MaxValue removes the size limit on the fault detail read from the sliced
					// message.
					var messageFault = MessageFault.CreateFault(message, int.MaxValue);

					// we can retrieve soap fault detail now and create an adequate excption.
					XmlSerializer serializer = new XmlSerializer(typeof(XmlaSoapFault));
					string detailXml = fault.ToString();
					var soapFault = (XmlaSoapFault)serializer.Deserialize(new StringReader(detailXml));
					exception = new FaultException<XmlaSoapFault>(soapFault, messageFault.Reason, messageFault.Code);
				}
				else
				{
					var rowset = FindRowsetElement(e.Result);

					// we have get here if result is not faulted,
					var serializer = new XmlSerializer(typeof(T));
					result = (T)serializer.Deserialize(new StringReader(rowset.ToString()));
				}
				}
				catch (Exception parseException)
				{
					// A reply that is not the expected XML is reported as the request's error.
					exception = parseException;
				}
			}

			// A transport error takes precedence over a fault exception; result stays null
			// whenever either is set or the call was cancelled.
			var requestArgs = new RequestCompletedEventArgs<T>(result, e.Error ?? exception, e.Cancelled, e.UserState);

			OnRequestCompleted(requestArgs);
		}

		/// <summary>
		/// Gets Fault element. Method tries to convert soap message to well-formed xml document.
		/// </summary>
		/// <param name="xmlResult">Soap fault xml.</param>
		private XElement FindFaultElement(string xmlResult)
		{
			// Rebuilds the reply node by node under a synthetic root instead of parsing it as a
			// document, so that an unqualified Fault subtree can be cut out. Returns null when no
			// element has local name Fault.
			var reader = XmlReader.Create(new StringReader(xmlResult));
			var root = new XElement("root");
			var previous = root;
			XElement fault = null;
			bool isFault = false;
			var stack = new Stack<XElement>();

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						{
							XNamespace ns = reader.NamespaceURI;
							string prefix = reader.Prefix;
							string localName = reader.LocalName;

							if (isFault)
							{
								prefix = string.Empty;
								ns = XNamespace.Get(string.Empty);
							}

							var element = new XElement(ns + localName);

							if (localName == "Fault" && fault == null)
							{
								// Only the first element named Fault is kept; isFault flips to
								// true here, so every element after it (its detail children) is
								// built without namespace or prefix, letting XmlSerializer read
								// XmlaSoapFault from unqualified names.
								fault = element;
								isFault = !isFault;
							}

							// namespace is explicitely defined for element, e.g. 'soap:Fault'
							if (!string.IsNullOrEmpty(prefix))
							{
								element.Add(new XAttribute(XNamespace.Xmlns + prefix, ns));
							}

							previous.Add(element);

							// An empty element gets no matching EndElement, so it must not be
							// pushed; otherwise the later Pop would restore the wrong parent.
							if (!reader.IsEmptyElement)
							{
								stack.Push(previous);
								previous = element;
							}

							if (reader.HasAttributes)
							{
								for (int i = 0; i < reader.AttributeCount; i++)
								{
									reader.MoveToAttribute(i);

									// remove redundant namespace from any attribute
									if ((XNamespace)reader.Value != ns)
									{
										element.Add(new XAttribute(reader.LocalName, reader.Value));
									}
								}
							}

							break;
						}
					case XmlNodeType.Text:
						{
							// Replaces rather than appends, so with text split around a comment
							// only the last text node survives.
							previous.Value = reader.Value;
							break;
						}
					case XmlNodeType.Comment:
						{
							previous.Add(new XComment(reader.Value));
							break;
						}
					case XmlNodeType.EndElement:
						{
							previous = stack.Pop();
							break;
						}
					case XmlNodeType.Attribute:
						break;
				}
			}

			return fault;
		}

		/// <summary>
		/// Gets Rowset element from the soap response.
		/// </summary>
		/// <param name="xmlResult">Soap response xml.</param>
		private XElement FindRowsetElement(string xmlResult)
		{
			var doc = XDocument.Parse(xmlResult);
			string rowsetElementName = null;
			var resultType = typeof(T);

			// The rowset element name comes from the XmlRoot attribute on T, so every result type
			// must declare one with ElementName.
			foreach (var attr in resultType.GetCustomAttributes(false))
			{
				var rootAttribute = attr as XmlRootAttribute;

				if (rootAttribute != null)
				{
					rowsetElementName = rootAttribute.ElementName;
					break;
				}
			}

			if (rowsetElementName == null)
			{
				throw new Exception("XmlTypeAttribute is missing for result type.");
			}

			// Matched by local name only, depth-first, first hit wins. A null return makes the
			// Deserialize call on rowset throw, and the caller reports that as the error.
			return FindElement(doc.Elements(), rowsetElementName);
		}

		/// <summary>
		/// Recursive pre-order search; the first matching element in document order is returned, or
		/// null.
		/// </summary>
		private XElement FindElement(IEnumerable<XElement> children, string elementName)
		{
			foreach (var el in children)
			{
				if (el.Name.LocalName == elementName)
				{
					return el;
				}

				var res = FindElement(el.Elements(), elementName);

				if (res != null)
				{
					return res;
				}
			}

			return null;
		}
		#endregion //Helpers
	}
}
