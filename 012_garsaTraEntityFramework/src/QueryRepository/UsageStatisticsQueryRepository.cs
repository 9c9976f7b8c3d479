/*
 * Builds an XML snapshot of every UsageStatistics row, read through the base repository's GetAll.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.QueryRepository
{
    public class UsageStatisticsQueryRepository : GenericQueryRepository
    {
        public UsageStatisticsQueryRepository(AgarsaTraContext dtContext)
            : base(dtContext)
        {

        }
        public UsageStatisticsQueryRepository()
            : base(new GarsaTraContext())
        {

        }

        public XDocument GetStatsXML()
        {
            // The root us element takes its count from a separate GetAll query. ToList loads the
            // rows before the projection, so each XElement is built in memory. Each row becomes a
            // u element with type, id, count, cd (from CreatedDate) and la (from LastAccessed);
            // for example, two rows give <us count="2"> with two u children.
            return new XDocument(
                        new XElement("us", new XAttribute("count", GetAll<UsageStatistics>().Count()),
                            from s in GetAll<UsageStatistics>().ToList()
                            select new XElement("u", new XAttribute("type", s.Type),
                                new XAttribute("id", s.ID),
                                new XAttribute("count", s.Count),
                                new XAttribute("cd", s.CreatedDate),
                                new XAttribute("la", s.LastAccessed))
                        )
                    );
        }
    }
}
