/*
 * Builds the caption-and-link rows that head each group of meter readings on the reading review
 * screen, and defines the column layouts of four in-memory reading tables. DisplayExceptionTypeRow
 * removes "Inner" and "Error" from the group area name. When what remains is "gaReadingException"
 * it hands the row to DisplayExceptionTypeRowForExceptionTab; otherwise it lays the row out itself
 * in a 700-wide template. Both builders call SetParent on the group area, add a text template,
 * then call SetParent on that template, so the labels that follow land inside it. The four Create
 * methods build DataTables whose column names partly come from the fields m_CurrentReadingKey and
 * m_SVKeyColumn, and hand each table back through a ref parameter with a Result.
 */
using System;
using System.Data;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;


using Welririx.UI.Web;

namespace Welririx.MeterManagement.Water
{
	/// <summary>
	/// Class code for WaterReadingsReviewApplet visual applet
	/// </summary>
	public partial class WaterReadingsReviewApplet : VisualApplet
	{
		/// <summary>
		/// Lays out a 380-wide row on the exception tab. The last label's caption toggles with the
		/// active filter: "Clear Filter" when exceptionTypeFilter names this row's type, otherwise
		/// "Filter". For example, when the filter's ToString() equals
		/// p_sReadingReviewExceptionType, the link reads "Clear Filter". With
		/// ReadingReviewExceptionType.All it always reads "Filter". Control ids are built from the
		/// group area name, the type string and, for the summary label, the line category. Two
		/// calls with the same values therefore produce the same ids.
		/// </summary>
		private Result DisplayExceptionTypeRowForExceptionTab( DynamicGUI p_objDynamicGUI, string p_sLabelCaption, string p_sReadingReviewExceptionType, string p_gaReading, LineCategoryForReadingRecords p_enLineCategory, ReadingReviewExceptionType exceptionTypeFilter )
		{
			Result result = Result.Success;
			// Default caption. It is replaced only by an exact, case-sensitive match of the enum
			// name against the row's type string below.
			string cmd = "Filter";

			if( exceptionTypeFilter != ReadingReviewExceptionType.All)
			{
				if(exceptionTypeFilter.ToString() == p_sReadingReviewExceptionType)
				{
					cmd = "Clear Filter";
				}
			}

			string exceptionType = p_sReadingReviewExceptionType;
			// The line category's string is appended to the summary label id only, so summary
			// labels for different categories of the same type get distinct ids.
			string sLineCategory = Converter.CastToString( p_enLineCategory );

			// The parent is set with the name exactly as passed, but the ids below use it with
			// "Inner" removed. So "gaReadingExceptionInner" gives a template id of
			// "lblTemplategaReadingException" followed by the type.
			p_objDynamicGUI.SetParent( p_gaReading ); // set the parent for the whole record "row"
			p_gaReading = p_gaReading.Replace( "Inner", NullDefault.StringDefault );

			//detail lines need a bullet
			if( p_enLineCategory == LineCategoryForReadingRecords.DetailLine || p_enLineCategory == LineCategoryForReadingRecords.UnexpectedError)
			{
				// Detail and unexpected-error lines get the bullet image in front of the three
				// placeholders, and false as the last argument. All other categories use the plain
				// template with true.
				p_objDynamicGUI.AddTextTemplate( "lblTemplate" + p_gaReading + exceptionType, "{img:MeterManagement/Bullet2.gif}{0}{1}{2}", 380, false );
			}
			else
			{
				p_objDynamicGUI.AddTextTemplate( "lblTemplate"+p_gaReading + exceptionType, "{0}{1}{2}", 380, true );
			}
			// From here on, every label is added as a child of the template just created instead
			// of the row's group area.
			p_objDynamicGUI.SetParent( "lblTemplate" + p_gaReading + exceptionType ); // set the parent group



			// summary text
			if( p_enLineCategory == LineCategoryForReadingRecords.AggregateLineWithApprove )
			{
				// Aggregate lines with approval show the caption, then Select All in line, then
				// Clear All at the right edge. There is no filter link on this line.
				p_objDynamicGUI.AddLabel ( "lblsummary"+p_gaReading + exceptionType + sLineCategory, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 220, NullDefault.StringDefault );
				p_objDynamicGUI.AddLabel ( "lblSelAll"+p_gaReading + exceptionType, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.InLine, false, 70, "Select all meter readings in list" );
				result += p_objDynamicGUI.AddLabel ( "lblClear" + p_gaReading + exceptionType, "Clear All", "OnClickClearAll", true, DynamicGUI.ControlAlignment.Right, false, 70, "Unselect all selected meter readings in list" );
			}
			else if( p_enLineCategory == LineCategoryForReadingRecords.UnexpectedError )
			{
				// Unexpected-error lines swap Clear All for the filter link, whose caption comes
				// from cmd as worked out above.
				p_objDynamicGUI.AddLabel ( "lblsummary"+p_gaReading + exceptionType + sLineCategory, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 220, NullDefault.StringDefault );
				p_objDynamicGUI.AddLabel ( "lblSelAll"+p_gaReading + exceptionType, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.InLine, false, 70, "Select all meter readings in list" );
				// The handler is OnClickFilter whether the caption says "Filter" or "Clear
				// Filter", so the handler has to tell the two cases apart.
				p_objDynamicGUI.AddLabel ( "lblFilter" + p_gaReading + exceptionType, cmd, "OnClickFilter", true, DynamicGUI.ControlAlignment.Right, false, 70, "Filter meter readings with exception type of '" + exceptionType + "' in list" );
			}
			else if( p_enLineCategory == LineCategoryForReadingRecords.DetailLine )
			{
				p_objDynamicGUI.AddLabel ( "lblsummary"+p_gaReading + exceptionType + sLineCategory, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 220, NullDefault.StringDefault );
				// Detail lines use the id prefix "lblSelect" rather than "lblSelAll", and their
				// tooltip names the exception type. Code that looks these labels up must use this
				// prefix.
				p_objDynamicGUI.AddLabel ( "lblSelect" + p_gaReading + exceptionType, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.InLine, false, 70, "Select all meter readings with exception type of '" + exceptionType + "' in list" );
				p_objDynamicGUI.AddLabel ( "lblFilter" + p_gaReading + exceptionType, cmd, "OnClickFilter", true, DynamicGUI.ControlAlignment.Right, false, 70, "Filter meter readings with exception type of '" + exceptionType + "' in list" );
			}
			else if( p_enLineCategory == LineCategoryForReadingRecords.Header )
			{
				// Headers have only two labels, so the summary is widened to 270 to take up the
				// space.
				p_objDynamicGUI.AddLabel ( "lblsummary"+p_gaReading + exceptionType + sLineCategory, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 270, NullDefault.StringDefault );
				p_objDynamicGUI.AddLabel ( "lblClear" + p_gaReading + exceptionType, "Clear All", "OnClickClearAll", true, DynamicGUI.ControlAlignment.InLine, false, 70, "Unselect all selected meter readings in list" );
			}
			// Categories not matched above, such as AggregateLineWithOutApprove and
			// AggregateLineWithUnapprove, get only the empty template on this tab. The returned
			// Result reflects only the Clear All call made for aggregate lines with approval.
			return result ;

		}

		/// <summary>
		/// Chooses between the exception-tab layout and the general layout, based on the group area
		/// name with "Inner" and "Error" removed. For example, "gaReadingExceptionInnerError"
		/// becomes "gaReadingException" and goes to the exception-tab builder. Any other remainder
		/// is built here in a 700-wide template. Here each label is added only while the combined
		/// Result is still a success. A failed template or label therefore stops the later steps
		/// that check IsSuccess, and the failure is returned to the caller.
		/// </summary>
		private Result DisplayExceptionTypeRow( DynamicGUI p_objDynamicGUI, string p_sLabelCaption, string p_sReadingReviewExceptionType, string p_gaReading, LineCategoryForReadingRecords p_enLineCategory, ReadingReviewExceptionType exceptionTypeFilter )
		{
			Result result = Result.Success;
			// Both substrings are removed wherever they occur, not only at the end of the name.
			string sGroupArea = p_gaReading.Replace( "Inner", NullDefault.StringDefault );
			sGroupArea = sGroupArea.Replace( "Error", NullDefault.StringDefault );

			// An exact, case-sensitive comparison. Any other spelling falls through to the general
			// layout.
			if( sGroupArea == "gaReadingException" )
			{
				// The stripped name is passed on. The exception-tab builder therefore sets the
				// stripped name as parent, not the name the caller supplied.
				result += DisplayExceptionTypeRowForExceptionTab( p_objDynamicGUI, p_sLabelCaption, p_sReadingReviewExceptionType, sGroupArea, p_enLineCategory, exceptionTypeFilter );
			}
			else
			{
				string exceptionType = p_sReadingReviewExceptionType;
				string sLineCategory = Converter.CastToString( p_enLineCategory );

				// Unlike the exception tab, the parent is the name as given, including "Inner" or
				// "Error". Only the ids use the stripped sGroupArea.
				p_objDynamicGUI.SetParent( p_gaReading ); // set the parent for the whole record "row"

				if( p_enLineCategory == LineCategoryForReadingRecords.Header )
				{
					// Header rows use three placeholders with no bullet.
					result += p_objDynamicGUI.AddTextTemplate( "lblTemplate" + sGroupArea + exceptionType, "{0}{1}{2}", 700, false );
				}
				//detail lines need a bullet
				else if( p_enLineCategory == LineCategoryForReadingRecords.DetailLine )
				{
					// Detail lines put the bullet image before the same three placeholders.
					result += p_objDynamicGUI.AddTextTemplate( "lblTemplate" + sGroupArea + exceptionType, "{img:MeterManagement/Bullet2.gif}{0}{1}{2}", 700, false );
				}
				else
				{
					// Aggregate, unexpected-error and any other lines get a fourth placeholder and
					// true as the last argument. Aggregate lines fill it with up to four labels:
					// summary, approve action, Select All and Clear All.
					result += p_objDynamicGUI.AddTextTemplate( "lblTemplate"+sGroupArea + exceptionType, "{0}{1}{2}{3}", 700, true );
				}
				// The labels below become children of the template. If the template failed, the
				// IsSuccess checks that follow skip adding them.
				p_objDynamicGUI.SetParent( "lblTemplate" + sGroupArea + exceptionType ); // set the parent group

				// summary text
				if( result.IsSuccess )
				{
					// The summary is 248 wide here, against 220 on the exception tab, because this
					// template is 700 wide.
					result += p_objDynamicGUI.AddLabel ( "lblsummary"+sGroupArea + exceptionType + sLineCategory, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 248, NullDefault.StringDefault );
				}

				if( result.IsSuccess )
				{
					if( p_enLineCategory == LineCategoryForReadingRecords.AggregateLineWithApprove )
					{
						// Approve All sits in line after the summary. Select All and Clear All are
						// added only if it succeeded.
						result += p_objDynamicGUI.AddLabel ( "lblApprove" +sGroupArea + exceptionType, "Approve All", "OnClickApproveAll", true, DynamicGUI.ControlAlignment.InLine, false, 100, "Approve all meter readings in list" );
						if(result.IsSuccess )
						{
							result += p_objDynamicGUI.AddLabel ( "lblSelAll" + sGroupArea + exceptionType, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.Right, false, 80, "Select all meter readings in list" );
							result += p_objDynamicGUI.AddLabel ( "lblClear" + sGroupArea + exceptionType, "Clear All", "OnClickClearAll", true, DynamicGUI.ControlAlignment.Right, false, 80, "Unselect all selected meter readings in list" );
						}
					}
					else if( p_enLineCategory == LineCategoryForReadingRecords.AggregateLineWithOutApprove )
					{
						// An empty, handler-less label takes the 100-wide in-line slot that
						// Approve All or Unapprove All fills on the neighbouring aggregate lines.
						result += p_objDynamicGUI.AddLabel ( "lblUnapprove" +sGroupArea + exceptionType, "", "", true, DynamicGUI.ControlAlignment.InLine, false, 100, "" );
						if(result.IsSuccess )
						{
							result += p_objDynamicGUI.AddLabel ( "lblSelAll" + sGroupArea + exceptionType, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.Right, false, 100, "Select all meter readings in list" );
							result += p_objDynamicGUI.AddLabel ( "lblClear" + sGroupArea + exceptionType, "Clear All", "OnClickClearAll", true, DynamicGUI.ControlAlignment.Right, false, 80, "Unselect all selected meter readings in list" );
						}
					}
					else if( p_enLineCategory == LineCategoryForReadingRecords.AggregateLineWithUnapprove )
					{
						// Rows that can be unapproved offer Unapprove All through
						// OnClickUnapproveAll in the same slot.
						result += p_objDynamicGUI.AddLabel ( "lblUnapprove" +sGroupArea + exceptionType, "Unapprove All", "OnClickUnapproveAll", true, DynamicGUI.ControlAlignment.InLine, false, 100, "Unapprove all meter readings in list" );
						if(result.IsSuccess)
						{
							result += p_objDynamicGUI.AddLabel ( "lblSelAll"+sGroupArea + exceptionType, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.Right, false, 100, "Select all meter readings in list" );					
						}
						result += p_objDynamicGUI.AddLabel ( "lblClear" + sGroupArea + exceptionType, "Clear All", "OnClickClearAll", true, DynamicGUI.ControlAlignment.Right, false, 80, "Unselect all selected meter readings in list" );
					}
					else if( p_enLineCategory == LineCategoryForReadingRecords.UnexpectedError )
					{
						// Unexpected-error lines keep the blank in-line slot and add Select All
						// only. They have no Clear All.
						result += p_objDynamicGUI.AddLabel ( "lblUnapprove" +sGroupArea + exceptionType, NullDefault.StringDefault, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.InLine, false, 100, NullDefault.StringDefault );
						if(result.IsSuccess )
						{
							result += p_objDynamicGUI.AddLabel ( "lblSelAll" + sGroupArea + exceptionType, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.Right, false, 100, "Select all meter readings in list" );
						}
					}
					else if( p_enLineCategory == LineCategoryForReadingRecords.DetailLine )
					{
						// A blank 70-wide label holds the in-line position, so Select All, at 62
						// wide, sits at the right. Its tooltip is specific to the exception type.
						result += p_objDynamicGUI.AddLabel ( "lblHidden"+sGroupArea + exceptionType, NullDefault.StringDefault, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.InLine, false, 70, NullDefault.StringDefault );
						result += p_objDynamicGUI.AddLabel ( "lblSelect" + sGroupArea + exceptionType, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.Right, false, 62, "Select all meter readings with exception type of '" + exceptionType + "' in list" );
					}
					else if( p_enLineCategory == LineCategoryForReadingRecords.Header )
					{
						// Headers keep a blank 100-wide slot before Clear All, which unselects
						// everything in the list.
						result += p_objDynamicGUI.AddLabel ( "lblHiddenClear"+sGroupArea + exceptionType, NullDefault.StringDefault, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.InLine, false, 100, NullDefault.StringDefault );
						result += p_objDynamicGUI.AddLabel ( "lblClear" + sGroupArea + exceptionType, "Clear All", "OnClickClearAll", true, DynamicGUI.ControlAlignment.Right, false, 80, "Unselect all selected meter readings in list" );
					}
					else
					{
						// Any category not listed above gets only a blank right-aligned label
						// after the summary.
						result += p_objDynamicGUI.AddLabel ( "lblInvisible"+sGroupArea + exceptionType, NullDefault.StringDefault, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Right, false, 80, NullDefault.StringDefault );
					}
				}
			}
			// This is the sum of every Result collected above. The caller sees a failure from any
			// template or label call whose result was added.
			return result;
		}

		/// <summary>
		/// Builds the schema for approved readings: 48 columns in a fixed order, with no rows.
		/// Columns.Add throws DuplicateNameException if m_CurrentReadingKey or m_SVKeyColumn
		/// matches another column name. The match is case-insensitive by default. The exception is
		/// caught and turned into an Alert Result.
		/// </summary>
		private Result CreateApprovedDataTable( ref DataTable p_dTableApproved )
		{
			Result result = Result.Success;
			// A new table is created on every call. Whatever table the caller's reference held
			// before is replaced, not extended.
			DataTable dTableApproved = new DataTable();
			try
			{
				dTableApproved.Columns.Add( new DataColumn( "ReadingCompKey", typeof(Int32) ) );
				// This column's name is not fixed here; it comes from the m_CurrentReadingKey
				// field when the method runs.
				dTableApproved.Columns.Add( new DataColumn( m_CurrentReadingKey, typeof(Int32) ) );
				dTableApproved.Columns.Add( new DataColumn( "CompareReading", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "CompareHighReading", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "CurrentReading", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "CurrentHighReading", typeof(String) ) );
				// CompareUsage is typed Double while CurrentUsage below is String. Values stored
				// in these two columns must suit these types.
				dTableApproved.Columns.Add( new DataColumn( "CompareUsage", typeof(Double) ) );
				dTableApproved.Columns.Add( new DataColumn( "CurrentUsage", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "CompareBillable", typeof(Double) ) );
				dTableApproved.Columns.Add( new DataColumn( "CurrentBillable", typeof(Double) ) );
				dTableApproved.Columns.Add( new DataColumn( "DefaultAction", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "OtherAction", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "Approve", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "Reread", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "NoReadFlag", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "AuditFlag", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "ReaderCode", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "ProblemCode", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "CurrentFieldNotes", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "CurrentReadingDate", typeof(DateTime) ) );
				dTableApproved.Columns.Add( new DataColumn( "CurrentMeterId", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "OldestAccountNo", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "Address", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "Position", typeof(Int32) ) );
				dTableApproved.Columns.Add( new DataColumn( "RouteID", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "SequenceNo", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "Exception", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "ReadingUnitType", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "IsReadingApproved", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "ManualReviewFlag", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "ExceptionDescription", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "UsagePercentage", typeof(Double) ) );
				dTableApproved.Columns.Add( new DataColumn( "ReReadServiceRequestNo", typeof(Int32) ) );
				dTableApproved.Columns.Add( new DataColumn( "IsRereadResolved", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "OldestAccountKey", typeof(Int32) ) );
				dTableApproved.Columns.Add( new DataColumn( "IndexNo", typeof(Int32) ) );
				dTableApproved.Columns.Add( new DataColumn( "CompareReadingKey", typeof(Int32) ) );
				dTableApproved.Columns.Add( new DataColumn( "CurrentUsageReadingKeys", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "CompareUsageReadingKeys", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "AddressKey", typeof(Int32) ) );
				dTableApproved.Columns.Add( new DataColumn( "CurrentEstimatedFlag", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "CompareEstimatedFlag", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "ReaderCodeBackColor", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "ReaderCodeTextColor", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "ProblemCodeBackColor", typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "ProblemCodeTextColor", typeof(String) ) );
				// This string column is named from the m_SVKeyColumn field. Its position, second
				// to last, differs from its position in the reader and problem code tables.
				dTableApproved.Columns.Add( new DataColumn( m_SVKeyColumn, typeof(String) ) );
				dTableApproved.Columns.Add( new DataColumn( "WaterMeterAnalysisKey", typeof(Int32) ) );
			}
			catch(Exception e)
			{
				// The failure is reported with code 1 and Alert severity, and the exception is
				// attached. Control still continues to the assignment below.
				result += new Result ( this, 1, ResultSeverity.Alert, "Unable to create Approved data table", e );
			}
			// The table is handed back even after a failure. In that case it holds only the
			// columns added before the exception, so the caller must check the Result before
			// relying on the schema.
			p_dTableApproved = dTableApproved ;
			return result;
		}

		/// <summary>
		/// Builds the schema for readings with exceptions. It matches CreateApprovedDataTable
		/// column for column, in name, type and order. A change to one list is not carried over to
		/// the other.
		/// </summary>
		private Result CreateExceptionDataTable( ref DataTable p_dTableException )
		{
			Result result = Result.Success;
			DataTable dTableException = new DataTable();
			try
			{
				dTableException.Columns.Add( new DataColumn( "ReadingCompKey", typeof(Int32) ) );
				// This column is named from m_CurrentReadingKey, as in the approved table, so both
				// tables share that key column's name.
				dTableException.Columns.Add( new DataColumn( m_CurrentReadingKey, typeof(Int32) ) );
				dTableException.Columns.Add( new DataColumn( "CompareReading", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "CompareHighReading", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "CurrentReading", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "CurrentHighReading", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "CompareUsage", typeof(Double) ) );
				dTableException.Columns.Add( new DataColumn( "CurrentUsage", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "CompareBillable", typeof(Double) ) );
				dTableException.Columns.Add( new DataColumn( "CurrentBillable", typeof(Double) ) );
				dTableException.Columns.Add( new DataColumn( "DefaultAction", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "OtherAction", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "Approve", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "Reread", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "NoReadFlag", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "AuditFlag", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "ReaderCode", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "ProblemCode", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "CurrentFieldNotes", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "CurrentReadingDate", typeof(DateTime) ) );
				dTableException.Columns.Add( new DataColumn( "CurrentMeterId", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "OldestAccountNo", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "Address", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "Position", typeof(Int32) ) );
				dTableException.Columns.Add( new DataColumn( "RouteID", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "SequenceNo", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "Exception", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "ReadingUnitType", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "IsReadingApproved", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "ManualReviewFlag", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "ExceptionDescription", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "UsagePercentage", typeof(Double) ) );
				dTableException.Columns.Add( new DataColumn( "ReReadServiceRequestNo", typeof(Int32) ) );
				dTableException.Columns.Add( new DataColumn( "IsRereadResolved", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "OldestAccountKey", typeof(Int32) ) );
				dTableException.Columns.Add( new DataColumn( "IndexNo", typeof(Int32) ) );
				dTableException.Columns.Add( new DataColumn( "CompareReadingKey", typeof(Int32) ) );
				dTableException.Columns.Add( new DataColumn( "CurrentUsageReadingKeys", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "CompareUsageReadingKeys", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "AddressKey", typeof(Int32) ) );
				dTableException.Columns.Add( new DataColumn( "CurrentEstimatedFlag", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "CompareEstimatedFlag", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "ReaderCodeBackColor", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "ReaderCodeTextColor", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "ProblemCodeBackColor", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "ProblemCodeTextColor", typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( m_SVKeyColumn, typeof(String) ) );
				dTableException.Columns.Add( new DataColumn( "WaterMeterAnalysisKey", typeof(Int32) ) );
			}
			catch(Exception e)
			{
				// As with the approved table, a failure is turned into an Alert Result with code 1
				// and does not propagate as an exception.
				result += new Result ( this, 1, ResultSeverity.Alert, "Unable to create Exception DataTable schema", e );
			}
			// The partly or fully built table always replaces the caller's reference. The Result
			// tells the two cases apart.
			p_dTableException = dTableException ;
			return result;
		}

		/// <summary>
		/// Builds the 41-column schema for readings listed by reader code. It keeps the reading,
		/// meter, address and colour columns. It adds WorkOrder, SerReq and TabId, and has no
		/// billable, action, approve, reread, manual review or usage percentage columns. Columns
		/// also sit in different ordinal positions than in the approved and exception tables, so
		/// rows must be copied between them by column name, not by index.
		/// </summary>
		private Result CreateReaderCodeTable( ref DataTable p_dTableReaderCodes )
		{
			Result result = Result.Success;
			DataTable dTableReaderCodes = new DataTable();

			try
			{
				dTableReaderCodes.Columns.Add( new DataColumn( "ReadingCompkey", typeof(Int32) ) );
				// This column is named from m_CurrentReadingKey, as in the other tables, so
				// lookups by that field's value work on all four.
				dTableReaderCodes.Columns.Add( new DataColumn( m_CurrentReadingKey, typeof(Int32) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CompareReading", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CompareHighReading", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CurrentReading", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CurrentHighReading", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CompareUsage", typeof(Double) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CurrentUsage", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "WorkOrder", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "SerReq", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "NoReadFlag", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "AuditFlag", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "ReaderCode", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "ProblemCode", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CurrentFieldNotes", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CurrentReadingDate", typeof(DateTime) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CurrentMeterId", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "OldestAccountNo", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "Address", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "Position", typeof(Int32) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "RouteID", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "SequenceNo", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "IsReadingApproved", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "OldestAccountKey", typeof(Int32) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "IndexNo", typeof(Int32) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CompareReadingKey", typeof(Int32) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CurrentUsageReadingKeys", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CompareUsageReadingKeys", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "AddressKey", typeof(Int32) ) );
				// The m_SVKeyColumn column comes before TabId here. If its name matched TabId or
				// another fixed column, Columns.Add would throw and the table would be returned
				// incomplete.
				dTableReaderCodes.Columns.Add( new DataColumn( m_SVKeyColumn, typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "TabId", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CurrentEstimatedFlag", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "CompareEstimatedFlag", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "ReaderCodeBackColor", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "ReaderCodeTextColor", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "ProblemCodeBackColor", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "ProblemCodeTextColor", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "Exception", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "ReadingUnitType", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "ExceptionDescription", typeof(String) ) );
				dTableReaderCodes.Columns.Add( new DataColumn( "WaterMeterAnalysisKey", typeof(Int32) ) );
			}
			catch (System.Exception ex)
			{
				// The failure is wrapped in an Alert Result with code 1. The incomplete table is
				// still assigned to the ref parameter below.
				result += new Result( this, 1, ResultSeverity.Alert, "Unable to create ReaderCode datatable", ex );
			}

			// The table is assigned unconditionally, so after a failure the caller receives a
			// table that is missing its later columns.
			p_dTableReaderCodes = dTableReaderCodes;
			return result;
		}

		/// <summary>
		/// Builds the problem code schema. It has the same 41 columns, names, types and order as
		/// CreateReaderCodeTable, so a change to either list must be repeated in the other.
		/// </summary>
		private Result CreateProblemCodeTable( ref DataTable p_dTableProblemCodes )
		{
			Result result = Result.Success;
			DataTable dTableProblemCodes = new DataTable();

			try
			{
				// The first column is spelled with a lower-case "k", unlike the approved and
				// exception tables. DataTable name lookups fall back to a case-insensitive match
				// when no exact match exists.
				dTableProblemCodes.Columns.Add( new DataColumn( "ReadingCompkey", typeof(Int32) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( m_CurrentReadingKey, typeof(Int32) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CompareReading", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CompareHighReading", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CurrentReading", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CurrentHighReading", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CompareUsage", typeof(Double) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CurrentUsage", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "WorkOrder", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "SerReq", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "NoReadFlag", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "AuditFlag", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "ReaderCode", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "ProblemCode", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CurrentFieldNotes", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CurrentReadingDate", typeof(DateTime) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CurrentMeterId", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "OldestAccountNo", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "Address", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "Position", typeof(Int32) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "RouteID", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "SequenceNo", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "IsReadingApproved", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "OldestAccountKey", typeof(Int32) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "IndexNo", typeof(Int32) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CompareReadingKey", typeof(Int32) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CurrentUsageReadingKeys", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CompareUsageReadingKeys", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "AddressKey", typeof(Int32) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( m_SVKeyColumn, typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "TabId", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CurrentEstimatedFlag", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "CompareEstimatedFlag", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "ReaderCodeBackColor", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "ReaderCodeTextColor", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "ProblemCodeBackColor", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "ProblemCodeTextColor", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "Exception", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "ReadingUnitType", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "ExceptionDescription", typeof(String) ) );
				dTableProblemCodes.Columns.Add( new DataColumn( "WaterMeterAnalysisKey", typeof(Int32) ) );
			}
			catch (System.Exception ex)
			{
				// Errors are reported with the same text and code as the reader code table, so the
				// message alone does not say which of the two tables failed.
				result += new Result( this, 1, ResultSeverity.Alert, "Unable to create ReaderCode datatable", ex );
			}

			// As with the other Create methods, the caller's reference always receives the new
			// table, complete or not.
			p_dTableProblemCodes = dTableProblemCodes;
			return result;
		}
	}
}
