/*
 * Registers, once per program run, the sets of parts that the shared OLAP containers use for SAP
 * XMLA settings. A static constructor builds four OlapComposition objects, one each for the view
 * model, data provider, filter view model and measure view model containers, and registers each
 * under the XmlaSapConnectionSettings type. All four share XmlaDataProvider, XmlaSapConnection and
 * this settings class, and differ in the parts added on top.
 */
using Infragistics.Olap;
using Infragistics.Olap.Data;
using Infragistics.Olap.Data.Base;

namespace Infragistics.Olap.Xmla.Sap
{
    public class XmlaSapConnectionSettings : XmlaConnectionSettings
    {
        /// <summary>
        /// C# runs this before the first instance is made or any static member is used, so the
        /// registrations exist before any settings object can reach a container.
        /// </summary>
        static XmlaSapConnectionSettings()
        {
            var viewModelComposition = new OlapComposition();
            // Only this composition adds the SAP data source, tied to IDataProvider.
            viewModelComposition.AddOlapPart<XmlaSapDataSource>(typeof(IDataProvider));
            viewModelComposition.AddOlapPart<XmlaDataProvider>(typeof(IOlapConnection));
            viewModelComposition.AddOlapPart<XmlaSapConnection>(typeof(IConnectionSettings));
            viewModelComposition.AddOlapPart<XmlaSapConnectionSettings>();

            OlapContainer<IOlapViewModel>.Instance.Register(typeof(XmlaSapConnectionSettings), viewModelComposition);


            // Same chain as the view model composition, minus the data source part.
            var dataProviderComposition = new OlapComposition();
            dataProviderComposition.AddOlapPart<XmlaDataProvider>(typeof(IOlapConnection));
            dataProviderComposition.AddOlapPart<XmlaSapConnection>(typeof(IConnectionSettings));
            dataProviderComposition.AddOlapPart<XmlaSapConnectionSettings>();

            OlapContainer<IDataProvider>.Instance.Register(typeof(XmlaSapConnectionSettings), dataProviderComposition);


            var filterViewModelComposition = new OlapComposition();
            // The filter and measure compositions add Cube plus a Hierarchy or Measure part on top
            // of the shared chain.
            filterViewModelComposition.AddOlapPart<FilterViewModelBase>(typeof(IDataProvider), typeof(ICube), typeof(IHierarchy), typeof(bool));
            filterViewModelComposition.AddOlapPart<XmlaDataProvider>(typeof(IOlapConnection));
            filterViewModelComposition.AddOlapPart<XmlaSapConnection>(typeof(IConnectionSettings));
            filterViewModelComposition.AddOlapPart<XmlaSapConnectionSettings>();
            filterViewModelComposition.AddOlapPart<Cube>();
            filterViewModelComposition.AddOlapPart<Hierarchy>();

            OlapContainer<IFilterViewModel>.Instance.Register(typeof(XmlaSapConnectionSettings), filterViewModelComposition);



            var measureViewModelComposition = new OlapComposition();
            measureViewModelComposition.AddOlapPart<BaseMeasureViewModel>(typeof(IOlapViewModel), typeof(IDataProvider), typeof(ICube), typeof(IMeasure));
            measureViewModelComposition.AddOlapPart<XmlaDataProvider>(typeof(IOlapConnection));
            measureViewModelComposition.AddOlapPart<XmlaSapConnection>(typeof(IConnectionSettings));
            measureViewModelComposition.AddOlapPart<XmlaSapConnectionSettings>();
            measureViewModelComposition.AddOlapPart<Cube>();
            measureViewModelComposition.AddOlapPart<Measure>();

            OlapContainer<IMeasureViewModel>.Instance.Register(typeof(XmlaSapConnectionSettings), measureViewModelComposition);
        }

        /// <summary>
        /// Empty, but making the first instance triggers the static registrations above.
        /// </summary>
        public XmlaSapConnectionSettings()
        {
            
        }
    }
}
