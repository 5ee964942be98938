/*
 * Lets the user browse temperature graphs in a docked grid and pick one or more, returning their
 * Ids through Params.Result before the form closes. Loading first checks the TemperatureGraphsUse
 * right, applies any getting mode passed in Params.Objects, loads the grid and then subscribes to
 * rights changes, so losing the right later closes the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public class VspFormTemperatureGraphs : VspForm
	{
		private System.ComponentModel.IContainer components;

		private VspControlTemperatureGraphs gridTemperatureGraphs;
		
		public VspFormTemperatureGraphs()
		{
			InitializeComponent();
		}

		protected override void OnLoadData()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.TemperatureGraphsUse);

			foreach(var item in Params.Objects.Where(obj => obj != null))
			{
				// If several modes are passed, the last one wins.
				if(item is VspDataControlGettingModeEnum mode)
				{
					gridTemperatureGraphs.GettingMode = mode;
				}
			}

			gridTemperatureGraphs.LoadData();
			SubscribeToUserRightsChanged();
		}

		protected override void OnUserRightsChanged()
		{
			if(VspClient.Default.UserRights.Deny(UserRightEnum.TemperatureGraphsUse))
				Close();
		}

		private void gridTemperatureGraphs_ItemGet(object sender, VspDataControlItemGetEventArgs e)
		{
			if(e.EditValue != null)
			{
				var items = new List<int>();

				// A single graph and an object array from a multi-select both become a list of
				// Ids, and array entries that are not graphs are skipped.
				if(e.EditValue is DbTemperatureGraph obj)
				{
					items.Add(obj.Id);
				}
				else if(e.EditValue is object[])
				{
					foreach(var item in (object[])e.EditValue)
					{
						if(item is DbTemperatureGraph graph)
						{
							items.Add(graph.Id);
						}
					}
				}

				// If nothing was selected or the array held no graphs, Result stays untouched and
				// the form stays open.
				if(items.Count > 0)
				{
					Params.Result = items.ToArray();
					Close();
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing:disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo.Forms.VspFormTemperatureGraphs));
			this.gridTemperatureGraphs = new ObvaTo.Forms.VspControlTemperatureGraphs();
			this.SuspendLayout();
			// 
			// gridTemperatureGraphs
			// 
			this.gridTemperatureGraphs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridTemperatureGraphs.ExportFileName = "Document";
			this.gridTemperatureGraphs.Location = new System.Drawing.Point(0, 0);
			this.gridTemperatureGraphs.LookAndFeel.UseDefaultLookAndFeel = false;
			this.gridTemperatureGraphs.LookAndFeel.UseWindowsXPTheme = true;
			this.gridTemperatureGraphs.Name = "gridTemperatureGraphs";
			this.gridTemperatureGraphs.Size = new System.Drawing.Size(800, 450);
			this.gridTemperatureGraphs.TabIndex = 0;
			this.gridTemperatureGraphs.ItemGet += new System.EventHandler<ObvaTo.Forms.VspDataControlItemGetEventArgs>(this.gridTemperatureGraphs_ItemGet);
			// 
			// VspFormTemperatureGraphs
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 450);
			this.Controls.Add(this.gridTemperatureGraphs);
			this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormTemperatureGraphs.IconOptions.Icon")));
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "VspFormTemperatureGraphs";
			this.Text = "Температурные графики";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
