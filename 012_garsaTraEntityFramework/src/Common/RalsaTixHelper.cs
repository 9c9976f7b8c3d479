/*
 * Converts between the application's data types, data type items and storyboards and the XML
 * exchanged with a clock device, in both directions. The export methods each build an XElement
 * tree with schemaID 100 from a GenericQueryRepository, pick data types by processor GUID and
 * write GUIDs in upper case. ProcessXmlToDatabaseEntities works the other way: it reads dataItem
 * elements from an incoming packet, finds or creates an entity for each through its key field, and
 * writes the item's field values together with created or modified audit values. Storyboard export
 * passes each stored page document through ReplaceStoryBoardTokens before embedding it. The class
 * has no fields; all data comes through the repository or context passed in.
 */
using garsaTra.Common;
using CollectorType = garsaTra.Common.CollectorType;
using garsaTra.Common.ExtensionMethods;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Logging;

using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace garsaTra.EntityFramework.Common
{
    // XML REPRESENTATION HAS ONLY BEEN MODELED TO THAT OF AN MITATO TIME/ATTENDANCE CLOCK, BUT
    // THESE METHODS ARE STILL EXTENDABLE TO ANY MOBILE METHODOLOGY.
    public static class RalsaTixHelper
    {
        #region Data Types Methods
        /// <summary>
        /// EF Context Object
        /// </summary>
        /// <param name="Context">EF Context object used to construct the XML.</param>
        /// <param name="DataTypeProcessorGUID">The GUID to identify the processor of data types from any source including an MitaTo Clock.</param>
        public static XElement XmlGetDataTypes(AgarsaTraContext Context, Guid DataTypeProcessorGUID)
        {
            // Wraps the context in a new QueryRepository and hands off to the repository overload,
            // so both overloads produce the same XML.
            return RalsaTixHelper.XmlGetDataTypes(new QueryRepository.QueryRepository(Context), DataTypeProcessorGUID);
        }

        /// <summary>
        /// Creates an XElement object representative of the XML the MitaTo Clock expects to receive.
        /// </summary>
        /// <param name="QueryRepository">The job QueryRepository required to fetch the job data.</param>
        /// <param name="DataTypeProcessorGUID">The GUID to identify the processor of data types from any source including an MitaTo Clock.</param>
        /// <returns>An XElement object that can be converted to XML for an MitaTo clock.</returns>
        public static XElement XmlGetDataTypes(GenericQueryRepository QueryRepository, Guid DataTypeProcessorGUID)
        {
            // A data type is included when it belongs to the processor, has SystemTypeID null or
            // 5, and owns at least one field with Status 1 whose DataTypeGUID equals its own. That
            // status check only selects types: every non-key field of a chosen type is listed,
            // whatever its status. Null content such as an absent modifiedDate is ignored by
            // XElement, so that attribute just does not appear. A field with a related type
            // carries a relations/relation child naming that type; any other field has its own
            // name as text.
            return new XElement("dataTypes",
                                            new XAttribute("schemaID", 100),
                                       from q in QueryRepository.GetAll<DataType>().Where(dt => dt.ProcessorGUID == DataTypeProcessorGUID && (dt.SystemTypeID == null || dt.SystemTypeID == 5) && dt.DataTypeFields.Where(dtf => dtf.Status == 1).Select(dtf => dtf.DataTypeGUID).Contains(dt.DataTypeGUID)).ToList()
                                           select new XElement("dataType", new XAttribute("guid", q.DataTypeGUID.ToString().ToUpper()),
                                                                           new XAttribute("name", q.Name),
                                                                           new XAttribute("status", q.Status),
                                                                           new XAttribute("createdDate", q.CreatedDate),
                                                                      from dtf in q.DataTypeFields.Select(dtf => { return dtf; }).Where(dtf => dtf.KeyField == false).ToList()
                                                                       select new XElement("field", new XAttribute("guid", dtf.DataTypeFieldGUID.ToString().ToUpper()),
                                                                                                    new XAttribute("name", dtf.Name),
                                                                                                    new XAttribute("status", dtf.Status),
                                                                                                    new XAttribute("createdDate", dtf.CreatedDate),
                                                                                                        dtf.ModifiedDate.HasValue ? new XAttribute("modifiedDate", dtf.ModifiedDate) : null,
                                                                                                    new XAttribute("type", dtf.DataFieldType.BaseType),
                                                                                                        dtf.RelationDataType != null && dtf.RelationDataType.DataTypeGUID != Guid.Empty ? new XElement("relations", new XElement("relation",
                                                                                                                                                                                                              new XAttribute("dataTypeGuid", dtf.RelationDataType.DataTypeGUID.ToString().ToUpper()), 
                                                                                                                                                                                                              dtf.RelationDataType.Name)) : (object)dtf.Name)
                                                                     )
                                            );
        }
        #endregion

        #region Data Type Items Methods
        /// <summary>
        /// Creates an XElement object representative of the XML the MitaTo Clock expects to receive.
        /// </summary>
        /// <param name="QueryRepository">The job QueryRepository required to fetch the job data.</param>
        /// <param name="DataTypeProcessorGUID">The GUID to identify the processor of data types from any source including an MitaTo Clock.</param>
        /// <returns>An XElement object that can be converted to XML for an MitaTo clock.</returns>
        public static XElement XmlGetDataTypeItems(GenericQueryRepository QueryRepository, Guid DataTypeProcessorGUID)
        {
            // Selects data types the same way as XmlGetDataTypes, but requires a field with
            // TransmitFields set instead of one with Status 1. Items come from DataTypeItemValue
            // rows, and each row makes its own dataItem holding a single value, so an item with
            // three stored field values appears as three dataItem elements that share one guid.
            // The value text is Value when it is not null, otherwise the upper-case ValueGUID.
            return new XElement("dataTypeItems",
                                            new XAttribute("schemaID", 100),
                                        from dataType in QueryRepository.GetAll<DataType>().Where(dt => dt.ProcessorGUID == DataTypeProcessorGUID && (dt.SystemTypeID == null || dt.SystemTypeID == 5) && dt.DataTypeFields.Where(dtf => dtf.TransmitFields).Select(dtf => dtf.DataTypeGUID).Contains(dt.DataTypeGUID)).ToList()
                                        select new XElement("dataItems", new XAttribute("dataTypeGuid", dataType.DataTypeGUID.ToString().ToUpper()),
                                                                   from entity in QueryRepository.GetAll<DataTypeItemValue>(dtiv => dtiv.DataTypeField.DataTypeGUID == dataType.DataTypeGUID).ToList()
                                                                    select new XElement("dataItem",
                                                                                            new XAttribute("guid", entity.DataTypeItemGUID.ToString().ToUpper()),
                                                                                            new XAttribute("status", entity.DataTypeItem.Status),
                                                                                            new XAttribute("createdDate", entity.DataTypeItem.CreatedDate),
                                                                                            entity.DataTypeItem.ModifiedDate.HasValue ? new XAttribute("modifiedDate", entity.DataTypeItem.ModifiedDate) : null,
                                                                                            new XElement("values",
                                                                                                            new XElement("value",
                                                                                                                new XAttribute("dataTypeFieldGuid", entity.DataTypeFieldGUID.ToString().ToUpper()),
                                                                                                                entity.Value == null ? entity.ValueGUID.ToString().ToUpper() : entity.Value.ToString())),
                                                                                                        new XElement("aliases",
                                                                                                            from alias in QueryRepository.GetAll<DataTypeItemAlias>().ToList().Where(d => { var entities = QueryRepository.GetAll(dataType.Name).ToList();
                                                                                                                                                                                    // An alias is kept when its DataTypeItemGUID equals
                                                                                                                                                                                    // the first key value of any row in the table named
                                                                                                                                                                                    // after the data type and it belongs to the current
                                                                                                                                                                                    // item, so each dataItem carries only its own
                                                                                                                                                                                    // aliases.
                                                                                                                                                                                    return d.DataTypeItemGUID == entity.DataTypeItemGUID && entities.Select(e => QueryRepository.GetEntityKey(e).Values.First()).Contains(d.DataTypeItemGUID);
                                                                                                                                                                                  }).ToList()
                                                                                                            select new XElement("alias", new XAttribute("guid", alias.AliasGUID.ToString().ToUpper())))
                                                                                   )
                                              )
                                     );
        }

        /// <summary>
        /// Returns the alias's real site GUID when the incoming value matched a site alias,
        /// otherwise the element's text unchanged. The alias branch yields Guid's default
        /// lower-case form, while the fallback keeps whatever case the XML used.
        /// </summary>
        private static String GetProperSiteGUID(XElement DataItem, SiteAlias SiteAlias)
        {
            // siteAlias is null whenever the left join found no alias, and that includes every
            // field not named SiteGUID.
            if (SiteAlias != null)
                return SiteAlias.SiteGUID.ToString();

            return DataItem.Value;
        }

        /// <summary>
        /// Permits the processing of XML DataTypeItems from an MitaTo Clock in a generic fashion. Only supports a single data type group and requires that the attributeID matches an existing secondID in the Job table as well as both createdAt and modifiedAt xml field matches the DeviceName instead of the job employee association in the XML definition.
        /// </summary>
        /// <param name="QueryRepository">The job QueryRepository required to update the database.</param>
        /// <param name="dataTypeItems">The source XML for that which should be assumed to be an MitaTo Clock DataTypeItems XML.</param>
        /// <param name="deviceName">The device name that shall be substituted for employee association to a job/site.</param>
        /// <param name="deviceType">The type of device that is associated with the data coming in. This is used to update the CreatedDeviceTypeID.</param>
        public static void ProcessXmlToDatabaseEntities(GenericQueryRepository QueryRepository, XmlDocument dataTypeItems, String deviceName, CollectorType deviceType, Guid DataTypeProcessorGUID)
        {
            // The packet is converted so the XPathSelectElements extensions can be used on it.
            XDocument dataEntities = dataTypeItems.ToXDocument();

            // Only dataItem elements at this exact path are read, and only those whose parent
            // dataItems names a data type of this processor. The sequence is lazy, so this
            // repository filter runs again for Count and again for the loop. A missing or
            // malformed dataTypeGuid makes the attribute access or Guid.Parse throw.
            var dataItems = dataEntities.XPathSelectElements("/jobClockNET/packet/dataTypeItems/dataItems/dataItem").Where(di => QueryRepository.GetAll<DataType>().Where(d => d.ProcessorGUID == DataTypeProcessorGUID).Select(d => d.DataTypeGUID).Contains(Guid.Parse(di.Parent.Attribute("dataTypeGuid").Value)));

            // With nothing to process, no fields or aliases are loaded and nothing is written.
            if (dataItems.Count() > 0)
            {
                // Fields and site aliases are loaded once and reused for every item, so the joins
                // below run in memory.
                var dataTypeFields = QueryRepository.GetAll<DataTypeField>().ToList();
                var siteAliases = QueryRepository.GetAll<SiteAlias>().ToList();

                // Each dataItem is handled on its own: find or create its entity, collect its
                // values, add audit values, then write them. An exception on one item ends the
                // loop, and items handled before it have already been passed to SetEntityField.
                foreach (var xe in dataItems)
                {
                    // Decides further down whether created or modified audit values are added.
                    Boolean newEntity = false;

                    // Builds one tuple per value element: field name, value, key flag and data
                    // type name. The inner join drops values whose dataTypeFieldGuid matches no
                    // field. The left join matches a site alias only when the field is named
                    // SiteGUID and the value equals an alias GUID ignoring case, and then the
                    // alias's site GUID replaces the value. A value with child elements passes the
                    // InnerXml of the first node of its XmlDocument form instead of its text.
                    // Fields of other processors are filtered out.
                    var dataTypeKeyFieldValue = from dValue in xe.XPathSelectElements("values/value")
                                                join dTypeField in dataTypeFields on Guid.Parse(dValue.Attribute("dataTypeFieldGuid").Value) equals dTypeField.DataTypeFieldGUID
                                                join sites in siteAliases on new { FieldName = dTypeField.Name, FieldValue = dValue.Value.ToUpper() } equals new { FieldName = "SiteGUID", FieldValue = sites.AliasGUID.ToString().ToUpper() } into sa
                                                from siteAlias in sa.DefaultIfEmpty()
                                                where dTypeField.DataType.ProcessorGUID == DataTypeProcessorGUID
                                                select new Tuple<String, Object, Boolean, String>(dTypeField.Name, dValue.HasElements ? dValue.ToXmlDocument().FirstChild.InnerXml : GetProperSiteGUID(dValue, siteAlias), dTypeField.KeyField, dTypeField.DataType.Name);

                    // Adds one tuple per key field of this item's data type, carrying the
                    // dataItem's guid attribute as the key value, because the packet sends the key
                    // as an attribute and not among the values.
                    var keyItems = from dTypeField in dataTypeFields
                                   where dTypeField.KeyField && dTypeField.DataTypeGUID == Guid.Parse(xe.Parent.Attribute("dataTypeGuid").Value) && dTypeField.DataType.ProcessorGUID == DataTypeProcessorGUID
                                   select new Tuple<String, Object, Boolean, String>(dTypeField.Name, xe.Attribute("guid").Value, dTypeField.KeyField, dTypeField.DataType.Name);

                    // Union drops tuples that are equal in all four parts, so a key field that
                    // also arrives among the values with the same text is kept once; with
                    // different text both tuples remain.
                    var selectKey = dataTypeKeyFieldValue.Union(keyItems);

                    // Maps each key tuple's data type name to its parsed GUID. Key tuples of one
                    // data type share its name, so ToDictionary throws on a second one: a type
                    // with two key fields, or a key also sent in the values with different text,
                    // fails here, and a non-GUID key fails in Guid.Parse. Example: type Job with
                    // key field JobGUID and dataItem guid G gives { Job -> G }.
                    var DataTypeNameKeyDictionary = selectKey.Where(d => d.Item3 == true)
                                                                                    .Select(d => new Tuple<String, Object>(d.Item4, d.Item2))
                                                                                    .ToDictionary(s => s.Item1, s => Guid.Parse(s.Item2.ToString()));

                    // Looks the entity up by table name and key. If the data type has no key field
                    // the dictionary is empty and First throws.
                    Object typeEntity = QueryRepository.GetById(DataTypeNameKeyDictionary.Keys.First(), DataTypeNameKeyDictionary.Values.First());

                    if (typeEntity == null)
                    {
                        // A missing entity is created under the GUID the device sent, so a later
                        // packet for the same dataItem finds it and takes the modified branch.
                        typeEntity = QueryRepository.CreateNewEntity(DataTypeNameKeyDictionary.Keys.First(), false, DataTypeNameKeyDictionary.Values.First());
                        newEntity = true;
                    }

                    // Non-key values keyed by field name; two values for the same field name make
                    // ToDictionary throw. The values are still the strings taken from the XML.
                    var selectData = selectKey.Where(v => v.Item3 == false)
                                              .Select(v => new Tuple<String, Object>(v.Item1, v.Item2))
                                              .ToDictionary(s => s.Item1, s => s.Item2);
                    #region Employee Clock Specific
                    // New entities get created audit values and existing ones get modified audit
                    // values, never both. Dictionary.Add throws if the packet's values already
                    // hold one of these names, for example a field called CreatedDate.
                    if (newEntity)
                    {
                        // Status defaults to 1 only when the values carry no Status field in any
                        // letter case; this lookup ignores case, while the dictionary itself does
                        // not.
                        if (selectData.Keys.Contains("Status", StringComparer.OrdinalIgnoreCase).Equals(false))
                            selectData.Add("Status", 1);

                        // createdAt is stored as markup taken from the element's XmlDocument form,
                        // not as plain text.
                        if ((xe.Element("createdAt") != null))
                            selectData.Add("CreatedAt", xe.Element("createdAt").ToXmlDocument().FirstChild.InnerXml);

                        // createdDate is required on new items: without it the attribute access
                        // throws, and an unparseable value makes DateTime.Parse throw.
                        selectData.Add("CreatedDate", DateTime.Parse(xe.Attribute("createdDate").Value));

                        if ((xe.Attribute("createdByGuid") != null))
                            selectData.Add("CreatedByGUID", Guid.Parse(xe.Attribute("createdByGuid").Value));

                        // The device type and name passed by the caller are recorded on every new
                        // entity, whatever the XML holds.
                        selectData.Add("CreatedDeviceTypeID", (short)deviceType);
                        selectData.Add("CreatedDeviceName", deviceName);
                    }
                    else
                    {
                        // On updates each audit value from the XML is optional, while device type
                        // and name always come from the caller; an update without modifiedDate
                        // leaves ModifiedDate out of the written values.
                        if ((xe.Element("modifiedAt") != null))
                            selectData.Add("ModifiedAt", xe.Element("modifiedAt").ToXmlDocument().FirstChild.InnerXml);

                        if ((xe.Attribute("modifiedDate") != null))
                            selectData.Add("ModifiedDate", DateTime.Parse(xe.Attribute("modifiedDate").Value));

                        if ((xe.Attribute("modifiedByGuid") != null))
                            selectData.Add("ModifiedByGUID", Guid.Parse(xe.Attribute("modifiedByGuid").Value));

                        selectData.Add("ModifiedDeviceTypeID", (short)deviceType);
                        selectData.Add("ModifiedDeviceName", deviceName);
                    }
                    #endregion

                    // Writes all collected values onto the found or created entity in one call;
                    // this method itself issues no save.
                    QueryRepository.SetEntityField(typeEntity, selectData, false, false);
                }
            }
        }
        #endregion

        #region Data Type Items With Data Type Defintions
        /// <summary>
        /// Unlike XmlGetDataTypeItems, which walks DataTypeItemValue rows, this reads the rows of
        /// the table named after each data type and makes one dataItem per row, holding every field
        /// that is transmitted, has Status 1 and is not a key. The guid is the row's first key
        /// value, status falls back to 1 when the row's Status is null, and createdDate and
        /// modifiedDate appear only when not null.
        /// </summary>
        public static XElement XmlGenerateDataTypeItemsFromDataTypeDefinition(GenericQueryRepository QueryRepository, Guid DataTypeProcessorGUID)
        {
            // Values are read through GetEntityFieldValue by field name. Fields with
            // DataFieldTypeID 5 are turned into upper-case strings; other values go to XElement as
            // they are, and a null value leaves an empty value element. The alias filter follows
            // the same rule as in XmlGetDataTypeItems.
            return new XElement("dataTypeItems",
                                            new XAttribute("schemaID", 100),
                                        from dataType in QueryRepository.GetAll<DataType>().Where(dt => dt.ProcessorGUID == DataTypeProcessorGUID && (dt.SystemTypeID == null || dt.SystemTypeID == 5) && dt.DataTypeFields.Where(dtf => dtf.TransmitFields).Select(dtf => dtf.DataTypeGUID).Contains(dt.DataTypeGUID)).ToList()
                                        select new XElement("dataItems", new XAttribute("dataTypeGuid", dataType.DataTypeGUID.ToString().ToUpper()),
                                                                   from entity in QueryRepository.GetAll(dataType.Name).ToList()
                                                                    select new XElement("dataItem",
                                                                                            new XAttribute("guid", QueryRepository.GetEntityKey(entity).Values.First().ToString().ToUpper()),
                                                                                            new XAttribute("status", QueryRepository.GetEntityFieldValue(entity, "Status") == null ? 1 : QueryRepository.GetEntityFieldValue(entity, "Status")),
                                                                                            QueryRepository.GetEntityFieldValue(entity, "CreatedDate") != null ? new XAttribute("createdDate", QueryRepository.GetEntityFieldValue(entity, "CreatedDate")) : null,
                                                                                            QueryRepository.GetEntityFieldValue(entity, "ModifiedDate") != null ? new XAttribute("modifiedDate", QueryRepository.GetEntityFieldValue(entity, "ModifiedDate")) : null,
                                                                                            new XElement("values",
                                                                                                                from dtf in dataType.DataTypeFields.Where(d => d.TransmitFields == true && d.Status == 1 && d.KeyField == false).ToList()
                                                                                                                select new XElement("value",
                                                                                                                        new XAttribute("dataTypeFieldGuid", dtf.DataTypeFieldGUID.ToString().ToUpper()),
                                                                                                                                        dtf.DataFieldTypeID == 5
                                                                                                                                            ? (QueryRepository.GetEntityFieldValue(entity, dtf.Name) == null ? null : QueryRepository.GetEntityFieldValue(entity, dtf.Name).ToString().ToUpper())
                                                                                                                                            : QueryRepository.GetEntityFieldValue(entity, dtf.Name))),
                                                                                                        new XElement("aliases",
                                                                                                            from alias in QueryRepository.GetAll<DataTypeItemAlias>().ToList().Where(d => { var entities = QueryRepository.GetAll(dataType.Name).ToList();
                                                                                                                                                                                    // Same alias rule as XmlGetDataTypeItems: each
                                                                                                                                                                                    // dataItem carries only its own aliases.
                                                                                                                                                                                    return d.DataTypeItemGUID.Equals(QueryRepository.GetEntityKey(entity).Values.First()) && entities.Select(e => QueryRepository.GetEntityKey(e).Values.First()).Contains(d.DataTypeItemGUID); }).ToList()
                                                                                                            select new XElement("alias", new XAttribute("guid", alias.AliasGUID.ToString().ToUpper())))
                                                                                   )
                                              )
                                     );
        }
        #endregion

        #region StoryBoard Methods
        /// <summary>
        /// Exports every StoryBoardVersion with no status or processor filter; each storyboard
        /// wraps its Pages document after token replacement.
        /// </summary>
        public static XElement XmlGetStoryBoards(GenericQueryRepository QueryRepository)
        {
            // Pages must be a well-formed XML document once its tokens are replaced, or
            // XDocument.Parse throws and the whole export fails; its root element becomes the
            // storyboard's child.
            return new XElement("storyboards", new XAttribute("schemaID", 100),
                                        from sbv in QueryRepository.GetAll<StoryBoardVersion>().Select(sbv => sbv).ToList()
                                        select new XElement("storyboard", new XAttribute("guid", sbv.StoryBoardVersionGUID.ToString().ToUpper()),
                                                                          new XAttribute("status", sbv.Status),
                                                                          new XAttribute("createdDate", sbv.CreatedDate),
                                                                          sbv.ModifiedDate.HasValue ? new XAttribute("modifiedDate", sbv.ModifiedDate) : null,
                                                                          XDocument.Parse(ReplaceStoryBoardTokens(sbv.Pages, QueryRepository)).Root
                                        )
                                   );
        }

        /// <summary>
        /// Replaces tokens of the form %|Tok:KIND:guid:name|% with stored settings and returns the
        /// rewritten text. Only kind ACLX is handled: it finds the AccountLinxExporterSettings row
        /// with that exporter GUID and setting name and puts its Value, in upper case, in place of
        /// the token. Tokens of other kinds, or with a part count other than four, stay in the text
        /// unchanged.
        /// </summary>
        public static String ReplaceStoryBoardTokens(String StoryBoard, GenericQueryRepository QueryRepository)
        {
            // Holds the token being processed so the error log can name it; it stays empty when
            // the failure comes before any token, for example when StoryBoard is null and
            // Regex.Matches throws.
            String currMatch = "";

            try
            {
                // The lazy .+? stops at the first |% after Tok:, so neighbouring tokens match
                // separately, and since . does not match a newline a token broken across lines is
                // not found. Matches come from the original text, not from the text as it is being
                // rewritten.
                MatchCollection replacementTokens = Regex.Matches(StoryBoard, @"%\|Tok:.+?\|%");

                foreach (Match currToken in replacementTokens)
                {
                    currMatch = currToken.Value;
                    // Trace: %|Tok:ACLX:<exporter-guid>:Company|% loses its delimiters and splits
                    // into Tok, ACLX, the GUID and Company. A setting name that contains a colon
                    // gives more than four parts, and the token is skipped.
                    String[] tokenArray = currToken.Value.Replace(@"%|", "").Replace(@"|%", "").Split(':');

                    if (tokenArray.Length == 4)
                    {
                        switch (tokenArray[1])
                        {
                            case "ACLX":
                                // A malformed GUID throws here and ends up in the catch below.
                                Guid expGuid = Guid.Parse(tokenArray[2]);
                                String settingName = tokenArray[3];

                                // FirstOrDefault returns null when no setting matches, and reading
                                // Value then throws, so a token naming a missing setting fails the
                                // whole call; a setting whose Value is null fails the same way at
                                // ToUpper.
                                String matchValue = QueryRepository.GetAll<AccountLinxExporterSettings>(ales => ales.ExporterGUID == expGuid && ales.Name == settingName).FirstOrDefault().Value.ToUpper();
                                // String.Replace swaps every occurrence of this token, so a token
                                // repeated in the page is resolved in one pass; later matches of
                                // the same text find nothing left to replace but still query the
                                // repository.
                                StoryBoard = StoryBoard.Replace(currToken.Value, matchValue);
                                break;
                            default: break;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // The failure is logged with the last token seen and the original exception, then
                // a new Exception with no inner exception is thrown, so callers get only the
                // generic message and the detail stays in the log.
                Log.Error(String.Format("Token Processing error follows - currToken: {0}", currMatch), ex);
                throw new Exception("Failure in Token Processor. See Previous Errors.");
            }

            // Text with no tokens comes back unchanged.
            return StoryBoard;
        }
        #endregion
    }
}
