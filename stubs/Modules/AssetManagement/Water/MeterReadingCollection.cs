// Stand-in for the water asset management module: meter readings loaded from assetmanagement_water.meterreading.
namespace Welririx.AssetManagement.Water
{
    using System.Collections;
    using System.Collections.Generic;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    /// <summary>A set of meter readings; approves or unapproves them together.</summary>
    public class MeterReadingCollection : BusinessComponentCollection<MeterReading>, IMeterReadingCollection
    {
        private const string m_sTRANSACTION = "MeterReadings";

        /// <summary>What names this component.</summary>
        public static class Metadata
        {
            public const string Moniker = "Welririx.AssetManagement.Water.MeterReadingCollection";
        }

        public int ReadingKey { get; set; }

        IMeterReading IMeterReadingCollection.this[int p_iIndex] { get { return this[p_iIndex]; } }

        /// <summary>Loads the reading of ReadingKey.</summary>
        public Result LoadByKey()
        {
            DBParameterCollection l_colParameters = new DBParameterCollection();
            return LoadWhere("readingkey = " + l_colParameters.AddValue(ReadingKey), l_colParameters, null);
        }

        Result IMeterReadingCollection.Add(IMeterReading p_objReading)
        {
            return Add((MeterReading)p_objReading);
        }

        /// <summary>Approves or unapproves the readings in one transaction: all of them or, on a failure, none.</summary>
        public Result ApproveOrUnapproveMeterReadings(bool p_bApprove)
        {
            Result result = GetProvider().BeginTransaction(m_sTRANSACTION);
            if (!result.IsSuccess)
            {
                return result;
            }
            foreach (MeterReading l_oReading in this)
            {
                result += l_oReading.ApproveOrUnapproveMeterReading(l_oReading.ReadingKey, l_oReading.AddressKey, l_oReading.Position, p_bApprove);
                if (!result.IsSuccess)
                {
                    break;
                }
            }
            if (result.IsSuccess)
            {
                result += GetProvider().Commit(m_sTRANSACTION);
            }
            else
            {
                GetProvider().Rollback(m_sTRANSACTION);
            }
            return result;
        }

        /// <summary>
        /// Approves or unapproves the latest reading of each meter position; an entry is an int[]
        /// { address key, position }.
        /// </summary>
        public Result ApproveOrUnapproveMeterReadings(ArrayList p_arlAddressPositions, bool p_bApprove)
        {
            Result result = Result.Success;
            foreach (int[] l_aiAddressPosition in p_arlAddressPositions)
            {
                DBParameterCollection l_colParameters = new DBParameterCollection();
                result += LoadWhere("readingkey = (SELECT readingkey FROM assetmanagement_water.meterreading WHERE addresskey = "
                    + l_colParameters.AddValue(l_aiAddressPosition[0]) + " AND position = " + l_colParameters.AddValue(l_aiAddressPosition[1])
                    + " ORDER BY readingdatetime DESC, readingkey DESC LIMIT 1)", l_colParameters, null);
                result += ApproveOrUnapproveMeterReadings(p_bApprove);
            }
            return result;
        }

        /// <summary>Loads the readings of the keys (texts), latest or earliest first.</summary>
        public Result LoadMeterReadingsInUsage(ArrayList p_arlReadingKeys, bool p_bLatestFirst)
        {
            DBParameterCollection l_colParameters = new DBParameterCollection();
            List<string> l_lstKeys = new List<string>();
            foreach (object l_objKey in p_arlReadingKeys)
            {
                l_lstKeys.Add(l_colParameters.AddValue(Converter.CastToInt(Converter.CastToString(l_objKey).Trim())));
            }
            return LoadWhere("readingkey IN (" + string.Join(", ", l_lstKeys) + ")", l_colParameters,
                "readingdatetime" + (p_bLatestFirst ? " DESC" : ""));
        }
    }
}
