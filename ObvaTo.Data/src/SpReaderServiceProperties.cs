/*
 * Persists a list of SpServerProperties as XML text in one system-property row named by
 * PropertyName. ToDb serializes through ToXml and writes the row, reusing the one LoadData finds.
 * FromDb reads that row back and rebuilds the object through FromXml, which hands each server
 * element to SpServerProperties.FromXml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo;


namespace ObvaTo.Data
{
		public class SpReaderServiceProperties
		{
			public const string PropertyName="SpReader.Service";
			public List<SpServerProperties> SpServers = new List<SpServerProperties>();
			public override string ToString()
			{
				return ToXml().ToString();
			}
			public void ToDb(Session session)
			{	
				// The found row is reused so that one row exists per name; otherwise
				// FirstOrDefault would have several rows to choose between.
				IBaseProperty bp=LoadData(session);
				if( bp==null){
					bp = new SpDef.DbSystemProperty(session);
				}				
				bp.Name=PropertyName;
				bp.Value=ToString();
				// A UnitOfWork persists tracked objects on its own commit, so only other session
				// kinds get an explicit Save.
				if (session is UnitOfWork==false){
					session.Save(bp);
				}
			}
			public XElement ToXml()
			{
				XElement result = new XElement(PropertyName);
				if( SpServers.Count>0){
          XElement xSpServers=new XElement("SpServers");
					foreach (SpServerProperties sp in this.SpServers)
					{
						XElement xSpServer = sp.ToXml();
						xSpServers.Add(xSpServer);
					}
					result.Add(xSpServers);
				}							
				return result;
			}
			
       public static SpReaderServiceProperties FromDb(Session session){
          SpReaderServiceProperties result=null;
					IBaseProperty bp=LoadData(session);
					// When no row is stored the result is null rather than an empty object, so
					// callers must check for null.
					if( bp!=null){
						result=FromXml(XElement.Parse(bp.Value));
					}
					return result;
      }
			public static IBaseProperty LoadData(Session session){
				return session.Query<SpDef.DbSystemProperty>().FirstOrDefault(it=>it.Name==PropertyName);
			}

			public static SpReaderServiceProperties FromXml(XElement xObject)
			{
				if (xObject.Name!=PropertyName)
					throw new ArgumentException(xObject.Name.LocalName);			
				SpReaderServiceProperties result = new SpReaderServiceProperties();
				XElement xSpServers=xObject.Element("SpServers");
				if( xSpServers!=null){
					foreach (XElement xSpServer in xSpServers.Elements("SpServerProperties"))
					{
						result.SpServers.Add( SpServerProperties.FromXml(xSpServer));
					}
				}				
				return result;
			}
		}
}
