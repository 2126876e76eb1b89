using Infragistics.Olap;
using Infragistics.Olap.Data;
using Infragistics.Olap.Data.Base;

namespace Infragistics.Olap.Xmla.Sap
{
    public class XmlaSapConnectionSettings : XmlaConnectionSettings
    {
        static XmlaSapConnectionSettings()
        {
            // Each composition lists the concrete types and constructor argument types used to
            // build one kind of object for these settings.
            var composition1 = new OlapComposition();
            composition1.AddOlapPart<XmlaSapDataSource>(typeof(IDataProvider));
            composition1.AddOlapPart<XmlaDataProvider>(typeof(IOlapConnection));
            composition1.AddOlapPart<XmlaSapConnection>(typeof(IConnectionSettings));
            composition1.AddOlapPart<XmlaSapConnectionSettings>();

            // This registration is keyed on the settings type, so only connections created from
            // XmlaSapConnectionSettings get the SAP data source and parts.
            OlapContainer<IOlapViewModel>.Instance.Register(typeof(XmlaSapConnectionSettings), composition1);


            var composition2 = new OlapComposition();
            composition2.AddOlapPart<XmlaDataProvider>(typeof(IOlapConnection));
            composition2.AddOlapPart<XmlaSapConnection>(typeof(IConnectionSettings));
            composition2.AddOlapPart<XmlaSapConnectionSettings>();

            OlapContainer<IDataProvider>.Instance.Register(typeof(XmlaSapConnectionSettings), composition2);


            var composition3 = new OlapComposition();
            // The filter view model is built from provider, cube, hierarchy and a bool, in that
            // order.
            composition3.AddOlapPart<FilterViewModelBase>(typeof(IDataProvider), typeof(ICube), typeof(IHierarchy), typeof(bool));
            composition3.AddOlapPart<XmlaDataProvider>(typeof(IOlapConnection));
            composition3.AddOlapPart<XmlaSapConnection>(typeof(IConnectionSettings));
            composition3.AddOlapPart<XmlaSapConnectionSettings>();
            composition3.AddOlapPart<Cube>();
            composition3.AddOlapPart<Hierarchy>();

            OlapContainer<IFilterViewModel>.Instance.Register(typeof(XmlaSapConnectionSettings), composition3);



            var composition4 = new OlapComposition();
            // The measure view model is built from view model, provider, cube and measure, in that
            // order.
            composition4.AddOlapPart<BaseMeasureViewModel>(typeof(IOlapViewModel), typeof(IDataProvider), typeof(ICube), typeof(IMeasure));
            composition4.AddOlapPart<XmlaDataProvider>(typeof(IOlapConnection));
            composition4.AddOlapPart<XmlaSapConnection>(typeof(IConnectionSettings));
            composition4.AddOlapPart<XmlaSapConnectionSettings>();
            composition4.AddOlapPart<Cube>();
            composition4.AddOlapPart<Measure>();

            OlapContainer<IMeasureViewModel>.Instance.Register(typeof(XmlaSapConnectionSettings), composition4);
        }

        public XmlaSapConnectionSettings()
        {
            
        }
    }
}
