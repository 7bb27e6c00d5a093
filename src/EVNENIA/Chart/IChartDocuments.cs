/*
 * Defines the interface for chart documents, which expose their chart type id, plus a Medicaid
 * eligibility document.
 */
using CMN;

namespace EVNENIA.Chart
{
    #region Interfaces

    public interface IChartDocument
    {
        uint TypeId { get; }
    }
    #endregion

    #region Documents

    public class MedicaidEligibility : IChartDocument
    {
        #region IChartDocument Members
        /// <summary>
        /// This is the same id that ChartType.Create maps to MedicaidEligibilityChartType.
        /// </summary>
        public uint TypeId { get { return (uint)EVNENIA.Chart.ChartType.IDs.MedicaidEligibility; } }
        #endregion

        #region Constructor and initializers
        public MedicaidEligibility()
        {
        }
        #endregion
    }

    #endregion
}
