/*
 * Declares two UDF tab contracts. IImplementsUDFTab creates a tab for an entity GUID and loads its
 * data by entity and group GUID. IUDFTabProperties exposes the tab's settings as read-write
 * properties.
 */
using System;

namespace garsaTra
{
    public interface IImplementsUDFTab
    {
        void CreateUDFTab(Guid UDFEntityGUID);
        void LoadUDFTabData(Guid UDFEntityGUID, Guid UDFGroupGUID);

        /// <summary>
        /// The ten parameters match the IUDFTabProperties members one for one, in the same order
        /// and with the same types.
        /// </summary>
        void InitializeUDFTabProperties(int UDFMaxValueLength, int UDFAutoTextEditorThreshold, 
            bool HasUDFTab, bool HasUDFGridHeaders, bool UDFEnableTextEditorForm, 
            Guid UDFEntityGUID, String UDFTabText, String UDFTabValueHeaderText, 
            String UDFTabDisplayNameHeaderText, garsaTra.Common.UDFEntityType UDFEntityType);
    }

    public interface IUDFTabProperties
    {
        int UDFMaxValueLength { get; set; }
        int UDFAutoTextEditorThreshold { get; set; }
        bool HasUDFTab { get; set; }
        bool HasUDFGridHeaders { get; set; }
        bool UDFEnableTextEditorForm { get; set; }
        Guid UDFEntityGUID { get; set; }
        String UDFTabText { get; set; }
        String UDFTabValueHeaderText { get; set; }
        String UDFTabDisplayNameHeaderText { get; set; }
        garsaTra.Common.UDFEntityType UDFEntityType { get; set; }
    }
}
