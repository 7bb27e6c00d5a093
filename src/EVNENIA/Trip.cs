/*
 * Declares a database-backed item type with no members beyond its base.
 */
using System.Xml.Serialization;
using DataModel;
using TELBELIA.Reports;

namespace EVNENIA
{
    public class Trip : CMN.DBItem<Trip>
    {
    }
}
