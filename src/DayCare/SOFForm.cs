/*
 * Builds and prints a standing order for one client. The constructor lists every company address
 * in the combo box, adds one checkbox for each key in SOF.Mobilities, then creates sof_ through
 * SOF.Create and copies it into the controls with FillSOF. Each per-shift date picker writes back
 * to its ShiftInfo as soon as it changes. All other fields reach sof_ only through CaptureSOF,
 * which runs before printing and whenever the signed date changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using TELBELIA;
using Common;
using utils;

namespace DayCare
{
	public class SOFForm : DayCareForm
	{
		System.Windows.Forms.Label label1;
		System.Windows.Forms.TextBox teName;
		System.Windows.Forms.DateTimePicker dtpSigned;
		System.Windows.Forms.Label label5;
		System.Windows.Forms.Label label6;
		System.Windows.Forms.TextBox teManager;
		System.Windows.Forms.TextBox tePhone;
		System.Windows.Forms.Label label7;
		System.Windows.Forms.GroupBox gbMob;
		System.Windows.Forms.GroupBox groupBox3;
		System.Windows.Forms.RadioButton rRound;
		System.Windows.Forms.RadioButton rOneWay;
		System.Windows.Forms.Label label8;
		System.Windows.Forms.GroupBox groupBox4;
		System.Windows.Forms.RadioButton rNoPublic;
		System.Windows.Forms.RadioButton rYesPublic;
		System.Windows.Forms.Label label9;
		System.Windows.Forms.TextBox teNotReason;
		System.Windows.Forms.GroupBox groupBox5;
		System.Windows.Forms.TextBox teComment;
		System.Windows.Forms.Button button1;
		System.Windows.Forms.FlowLayoutPanel gbMobility;
		System.Windows.Forms.TableLayoutPanel tblScheduleInfo;
		System.Windows.Forms.RadioButton rbNew;
		System.Windows.Forms.RadioButton rbRenewal;
		System.Windows.Forms.ComboBox cobAddresses;
		System.Windows.Forms.Label label2;
		System.Windows.Forms.RadioButton rbChange;
		System.Windows.Forms.Label label3;
		System.Windows.Forms.TextBox teFax;

		Client client_ = null;
		ClientState state_ = null;
		SOF sof_ = new SOF();
		/// <summary>
		/// Maps each mobility key to its checkbox. CaptureSOF joins the keys of the checked boxes
		/// into sof_.Mobility, so checking keys "A" and "B" gives "AB". FillSOF ticks a box when
		/// Mobility contains its key.
		/// </summary>
		Dictionary<string, CheckBox> chkMobility = new Dictionary<string, CheckBox>();

		public SOFForm( Client client, ClientState cs ) {
			state_ = cs;
			client_ = client;
			InitializeComponent();

			this.Text = "Sourtheastrans Standing Order";

			// If no company's Facility matches Company.Current.Facility, k stays null and the
			// combo box starts with nothing selected.
			KeyItem k = null;
			foreach ( Company c in Company.Companies.Values ) {
				// The first argument is the item's position in the list: 0 for the first company,
				// 1 for the next.
				KeyItem kk = new KeyItem( cobAddresses.Items.Count,
					string.Format( "{0} {1}, {2} {3}, ({4})",
						c.Address, c.City, c.State, c.Zip, c.Name )
					, c );
				cobAddresses.Items.Add( kk );
				if ( c.Facility == Company.Current.Facility ) {
					k = kk;
				}
			}
			cobAddresses.DisplayMember = "Name";
			cobAddresses.SelectedItem = k;

			foreach ( string m in SOF.Mobilities.Keys ) {
				System.Windows.Forms.CheckBox chk = new System.Windows.Forms.CheckBox();
				chk.Text = SOF.Mobilities[m];
				gbMobility.Controls.Add( chk );
				chkMobility.Add( m, chk );
			}

			// This replaces the SOF built by the field initializer. It must run after the mobility
			// checkboxes exist, because FillSOF sets their state.
			sof_ = SOF.Create( client, cs, DateTime.Now );
			FillSOF( sof_ );
		}

		/// <summary>
		/// Rebuilds the schedule table on every call. Row 0 holds a header spanning both columns,
		/// and each shift adds a row with a label in column 0 and a picker in column 1. RowCount is
		/// set to Shifts.Count + 2, so 3 shifts give 5.
		/// </summary>
		void FillSOF( SOF sof ) {
			teName.Text = sof.Name;
			tblScheduleInfo.RowCount = sof.Shifts.Count + 2;
			tblScheduleInfo.RowStyles.Clear();
			tblScheduleInfo.Controls.Clear();

			int i = 0;
			tblScheduleInfo.RowStyles.Add( new RowStyle( SizeType.AutoSize ) );
			Label l = new Label();
			l.Text =
				"Schedule starts at: " + sof.dSchedule.ToString( "MM/dd/yyyy" );
			l.Dock = DockStyle.Fill;
			l.AutoSize = true;
			tblScheduleInfo.Controls.Add( l, 0, i );
			tblScheduleInfo.SetColumnSpan( l, 2 );


			foreach ( SOF.ShiftInfo si in sof.Shifts.Values ) {
				i++;
				tblScheduleInfo.RowStyles.Add( new RowStyle( SizeType.AutoSize ) );
				l = new Label();
				l.Text = string.Format( 
					"\n Shift: {0}, Apointment Time: {1}, Return Pickup Time: {2}, {3}x Week ({4}), First Day:", 
					si.Shift, si.Apointment, si.Return, si.WeekDaysCount, si.WeekDaysText );

				l.Dock = DockStyle.Fill;
				l.AutoSize = true;
				l.TextAlign = System.Drawing.ContentAlignment.TopLeft;
				tblScheduleInfo.Controls.Add( l, 0, i );

				// Value is set before the handler is attached, so filling the table does not write
				// back into the shift. Tag links the picker to its ShiftInfo for dtp_ValueChanged.
				DateTimePicker dtp = new DateTimePicker();
				dtp.Value = si.FirstDay.Date;
				dtp.Dock = DockStyle.Fill;
				dtp.ValueChanged += new EventHandler( dtp_ValueChanged );
				dtp.Tag = si;
				tblScheduleInfo.Controls.Add( dtp, 1, i );
			}
			// Replaces the designer's 50% first column so the label column sizes to its text.
			tblScheduleInfo.ColumnStyles[0] = 
				new ColumnStyle( System.Windows.Forms.SizeType.AutoSize );

			foreach ( string m in chkMobility.Keys ) {
				System.Windows.Forms.CheckBox chk = chkMobility[m];
				chk.Checked = sof.Mobility.Contains( m );
			}

			rbNew.Checked = sof.IsNew;
			rbRenewal.Checked = sof.IsRenewal;
			rbChange.Checked = sof.IsChange;

			rRound.Checked = sof.RoundTrip;
			rOneWay.Checked = !sof.RoundTrip;

			rYesPublic.Checked = sof.UsePublic;
			rNoPublic.Checked = !sof.UsePublic;

			teNotReason.Text = sof.UseNoReason;

			teManager.Text = sof.ManagerName;
			tePhone.Text = sof.ManagerPhone;
			teFax.Text = sof.ManagerFax;
		}

		/// <summary>
		/// Stores the picked date, with the time dropped, straight into that shift's FirstDay.
		/// </summary>
		void dtp_ValueChanged( object sender, EventArgs e ) {
			DateTimePicker dtp = sender as DateTimePicker;
			if ( dtp != null ) {
				SOF.ShiftInfo si = dtp.Tag as SOF.ShiftInfo;
				if ( si != null ) {
					si.FirstDay = new DTime( dtp.Value.Date );
				}
			}
		}

		void CaptureSOF() {
			sof_.ManagerName = teManager.Text;
			sof_.ManagerPhone = tePhone.Text;
			sof_.ManagerFax = teFax.Text;

			sof_.Comment = teComment.Text;

			sof_.dSigned = dtpSigned.Value;

			// Chooses New if rbNew is checked, otherwise Renewal if rbRenewal is checked,
			// otherwise Change.
			sof_.Type = rbNew.Checked ? SOF.Types.New :
				rbRenewal.Checked ? SOF.Types.Renewal : SOF.Types.Change;

			sof_.RoundTrip = rRound.Checked;

			sof_.UsePublic = rYesPublic.Checked;
			// The reason is kept only when public transport is answered No.
			sof_.UseNoReason = sof_.UsePublic ? "" : teNotReason.Text;

			// Reset before rebuilding, so repeated captures do not append the same keys twice.
			sof_.Mobility = "";
			foreach ( string lim in chkMobility.Keys ) {
				if ( chkMobility[lim].Checked ) sof_.Mobility += lim;
			}
		}

		private void button1_Click( object sender, EventArgs e ) {
			CaptureSOF();
			// Takes the Company stored in the selected combo item as the service address for the
			// report.
			Company c = ( cobAddresses.SelectedItem as KeyItem ).Value as Company;
			Reports.SOFReport r =
				new Reports.SOFReport( client_, state_, sof_, c );
			var re = new Common.Report.Tool3.ReportTool3Engine( r );
			re.Duplex = System.Drawing.Printing.Duplex.Simplex;
			re.Preview();
		}

		private void dtpSigned_ValueChanged( object sender, EventArgs e ) {
			// Captures first so that sof_.dSigned holds the new date. Every shift's first day is
			// then recomputed from dSigned and dSchedule, replacing any dates picked by hand, and
			// the table is rebuilt.
			CaptureSOF();
			foreach ( SOF.ShiftInfo si in sof_.Shifts.Values ) {
				si.DefaultFirstVisitDay( sof_.dSigned, sof_.dSchedule );
			}
			FillSOF( sof_ );
		}

	#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The designer checks Round Trip, No and Renewal by default. The constructor's call to
		/// FillSOF then overwrites those choices from the SOF.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.teName = new System.Windows.Forms.TextBox();
            this.dtpSigned = new System.Windows.Forms.DateTimePicker();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.teManager = new System.Windows.Forms.TextBox();
            this.tePhone = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.gbMob = new System.Windows.Forms.GroupBox();
            this.gbMobility = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rRound = new System.Windows.Forms.RadioButton();
            this.rOneWay = new System.Windows.Forms.RadioButton();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.rNoPublic = new System.Windows.Forms.RadioButton();
            this.rYesPublic = new System.Windows.Forms.RadioButton();
            this.label9 = new System.Windows.Forms.Label();
            this.teNotReason = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.teComment = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.tblScheduleInfo = new System.Windows.Forms.TableLayoutPanel();
            this.rbNew = new System.Windows.Forms.RadioButton();
            this.rbRenewal = new System.Windows.Forms.RadioButton();
            this.cobAddresses = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.rbChange = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.teFax = new System.Windows.Forms.TextBox();
            this.gbMob.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Client\'s Name:";
            // 
            // teName
            // 
            this.teName.Location = new System.Drawing.Point(140, 6);
            this.teName.Name = "teName";
            this.teName.ReadOnly = true;
            this.teName.Size = new System.Drawing.Size(988, 20);
            this.teName.TabIndex = 1;
            // 
            // dtpSigned
            // 
            this.dtpSigned.Location = new System.Drawing.Point(82, 221);
            this.dtpSigned.Name = "dtpSigned";
            this.dtpSigned.Size = new System.Drawing.Size(200, 20);
            this.dtpSigned.TabIndex = 10;
            this.dtpSigned.ValueChanged += new System.EventHandler(this.dtpSigned_ValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 225);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(64, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Date signed";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 250);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(52, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Manager:";
            // 
            // teManager
            // 
            this.teManager.Location = new System.Drawing.Point(82, 247);
            this.teManager.Name = "teManager";
            this.teManager.Size = new System.Drawing.Size(167, 20);
            this.teManager.TabIndex = 13;
            // 
            // tePhone
            // 
            this.tePhone.Location = new System.Drawing.Point(299, 248);
            this.tePhone.Name = "tePhone";
            this.tePhone.Size = new System.Drawing.Size(90, 20);
            this.tePhone.TabIndex = 14;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(255, 250);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(38, 13);
            this.label7.TabIndex = 15;
            this.label7.Text = "Phone";
            // 
            // gbMob
            // 
            this.gbMob.Controls.Add(this.gbMobility);
            this.gbMob.Location = new System.Drawing.Point(12, 283);
            this.gbMob.Name = "gbMob";
            this.gbMob.Size = new System.Drawing.Size(1116, 54);
            this.gbMob.TabIndex = 16;
            this.gbMob.TabStop = false;
            this.gbMob.Text = "Mobility";
            // 
            // gbMobility
            // 
            this.gbMobility.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbMobility.Location = new System.Drawing.Point(3, 16);
            this.gbMobility.Name = "gbMobility";
            this.gbMobility.Size = new System.Drawing.Size(1110, 35);
            this.gbMobility.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rRound);
            this.groupBox3.Controls.Add(this.rOneWay);
            this.groupBox3.Location = new System.Drawing.Point(15, 334);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(412, 48);
            this.groupBox3.TabIndex = 17;
            this.groupBox3.TabStop = false;
            // 
            // rRound
            // 
            this.rRound.AutoSize = true;
            this.rRound.Checked = true;
            this.rRound.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.rRound.Location = new System.Drawing.Point(168, 20);
            this.rRound.Name = "rRound";
            this.rRound.Size = new System.Drawing.Size(126, 17);
            this.rRound.TabIndex = 1;
            this.rRound.TabStop = true;
            this.rRound.Text = "Round Trip Transport";
            this.rRound.UseVisualStyleBackColor = true;
            // 
            // rOneWay
            // 
            this.rOneWay.AutoSize = true;
            this.rOneWay.Location = new System.Drawing.Point(7, 20);
            this.rOneWay.Name = "rOneWay";
            this.rOneWay.Size = new System.Drawing.Size(118, 17);
            this.rOneWay.TabIndex = 0;
            this.rOneWay.Text = "One Way Transport";
            this.rOneWay.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(15, 398);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(246, 13);
            this.label8.TabIndex = 18;
            this.label8.Text = "Can this Member use public transportation (Marta)?";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.rNoPublic);
            this.groupBox4.Controls.Add(this.rYesPublic);
            this.groupBox4.Location = new System.Drawing.Point(267, 389);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(160, 28);
            this.groupBox4.TabIndex = 19;
            this.groupBox4.TabStop = false;
            // 
            // rNoPublic
            // 
            this.rNoPublic.AutoSize = true;
            this.rNoPublic.Checked = true;
            this.rNoPublic.Location = new System.Drawing.Point(68, 7);
            this.rNoPublic.Name = "rNoPublic";
            this.rNoPublic.Size = new System.Drawing.Size(39, 17);
            this.rNoPublic.TabIndex = 1;
            this.rNoPublic.TabStop = true;
            this.rNoPublic.Text = "No";
            this.rNoPublic.UseVisualStyleBackColor = true;
            // 
            // rYesPublic
            // 
            this.rYesPublic.AutoSize = true;
            this.rYesPublic.Location = new System.Drawing.Point(7, 7);
            this.rYesPublic.Name = "rYesPublic";
            this.rYesPublic.Size = new System.Drawing.Size(43, 17);
            this.rYesPublic.TabIndex = 0;
            this.rYesPublic.Text = "Yes";
            this.rYesPublic.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(15, 423);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 13);
            this.label9.TabIndex = 20;
            this.label9.Text = "If no, why not?";
            // 
            // teNotReason
            // 
            this.teNotReason.Location = new System.Drawing.Point(99, 423);
            this.teNotReason.Name = "teNotReason";
            this.teNotReason.Size = new System.Drawing.Size(328, 20);
            this.teNotReason.TabIndex = 21;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.teComment);
            this.groupBox5.Location = new System.Drawing.Point(445, 343);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(683, 100);
            this.groupBox5.TabIndex = 22;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Comment:";
            // 
            // teComment
            // 
            this.teComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teComment.Location = new System.Drawing.Point(3, 16);
            this.teComment.Multiline = true;
            this.teComment.Name = "teComment";
            this.teComment.Size = new System.Drawing.Size(677, 81);
            this.teComment.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button1.Image = global::EVNENIA.Properties.Resources.print;
            this.button1.Location = new System.Drawing.Point(18, 453);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(26, 26);
            this.button1.TabIndex = 23;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tblScheduleInfo
            // 
            this.tblScheduleInfo.ColumnCount = 2;
            this.tblScheduleInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblScheduleInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblScheduleInfo.Location = new System.Drawing.Point(12, 32);
            this.tblScheduleInfo.Name = "tblScheduleInfo";
            this.tblScheduleInfo.RowCount = 2;
            this.tblScheduleInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblScheduleInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblScheduleInfo.Size = new System.Drawing.Size(1116, 183);
            this.tblScheduleInfo.TabIndex = 24;
            // 
            // rbNew
            // 
            this.rbNew.AutoSize = true;
            this.rbNew.Location = new System.Drawing.Point(539, 251);
            this.rbNew.Name = "rbNew";
            this.rbNew.Size = new System.Drawing.Size(47, 17);
            this.rbNew.TabIndex = 25;
            this.rbNew.Text = "New";
            this.rbNew.UseVisualStyleBackColor = true;
            // 
            // rbRenewal
            // 
            this.rbRenewal.AutoSize = true;
            this.rbRenewal.Checked = true;
            this.rbRenewal.Location = new System.Drawing.Point(592, 251);
            this.rbRenewal.Name = "rbRenewal";
            this.rbRenewal.Size = new System.Drawing.Size(67, 17);
            this.rbRenewal.TabIndex = 26;
            this.rbRenewal.TabStop = true;
            this.rbRenewal.Text = "Renewal";
            this.rbRenewal.UseVisualStyleBackColor = true;
            // 
            // cobAddresses
            // 
            this.cobAddresses.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobAddresses.FormattingEnabled = true;
            this.cobAddresses.Location = new System.Drawing.Point(732, 248);
            this.cobAddresses.Name = "cobAddresses";
            this.cobAddresses.Size = new System.Drawing.Size(396, 21);
            this.cobAddresses.TabIndex = 27;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(732, 229);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(102, 13);
            this.label2.TabIndex = 28;
            this.label2.Text = "Address of services:";
            // 
            // rbChange
            // 
            this.rbChange.AutoSize = true;
            this.rbChange.Location = new System.Drawing.Point(665, 250);
            this.rbChange.Name = "rbChange";
            this.rbChange.Size = new System.Drawing.Size(62, 17);
            this.rbChange.TabIndex = 29;
            this.rbChange.Text = "Change";
            this.rbChange.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(395, 250);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(24, 13);
            this.label3.TabIndex = 30;
            this.label3.Text = "Fax";
            // 
            // teFax
            // 
            this.teFax.Location = new System.Drawing.Point(423, 248);
            this.teFax.Name = "teFax";
            this.teFax.Size = new System.Drawing.Size(99, 20);
            this.teFax.TabIndex = 31;
            // 
            // SOFForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1175, 492);
            this.Controls.Add(this.teFax);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.rbChange);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cobAddresses);
            this.Controls.Add(this.rbRenewal);
            this.Controls.Add(this.rbNew);
            this.Controls.Add(this.tblScheduleInfo);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.teNotReason);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.gbMob);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.tePhone);
            this.Controls.Add(this.teManager);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.dtpSigned);
            this.Controls.Add(this.teName);
            this.Controls.Add(this.label1);
            this.Name = "SOFForm";
            this.Text = "SOFForm";
            this.gbMob.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
