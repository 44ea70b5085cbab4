/*
 * Names view template kinds; the members number from zero in declared order.
 */
using Autodesk.Revit.DB;
namespace UserFamilyAssembly
{
    public enum EnumViewTempleteType
    {
        /// <summary>
        /// Zero, so the default for any unassigned field of this type.
        /// </summary>
        EUnknown,
        E3D,
        EProvidingDatum,
        EModeling,
        ETemplate,
        EFloorDrawing,
        EBeanDrawing,
        EWallDrawing,
        EColumnDrawing,
        EFoundationDrawing,
        EStairsDrawing,
        EDetailDrawing,
        EElevationDrawing,
        ESectionDrawing
    }
}
