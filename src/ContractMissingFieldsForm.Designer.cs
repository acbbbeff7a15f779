using System.Windows.Forms;
namespace ELTEMEX
{
    partial class ContractMissingFieldsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dataGridViewResult = new System.Windows.Forms.DataGridView();
			this.ColumnContractId = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnField = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnFieldValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.bindingSourceData = new System.Windows.Forms.BindingSource(this.components);
			this.saveFileDialogExport = new System.Windows.Forms.SaveFileDialog();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.backgroundWorkerSave = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewResult)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceData)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridViewResult
			// 
			this.dataGridViewResult.AllowUserToAddRows = false;
			this.dataGridViewResult.AllowUserToDeleteRows = false;
			this.dataGridViewResult.AllowUserToOrderColumns = true;
			this.dataGridViewResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridViewResult.AutoGenerateColumns = false;
			this.dataGridViewResult.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridViewResult.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridViewResult.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridViewResult.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnContractId,
            this.ColumnField,
            this.ColumnFieldValue});
			this.dataGridViewResult.DataSource = this.bindingSourceData;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewResult.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridViewResult.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridViewResult.Location = new System.Drawing.Point(0, 0);
			this.dataGridViewResult.MultiSelect = false;
			this.dataGridViewResult.Name = "dataGridViewResult";
			this.dataGridViewResult.RowHeadersWidth = 40;
			this.dataGridViewResult.RowTemplate.Height = 40;
			this.dataGridViewResult.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewResult.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dataGridViewResult.Size = new System.Drawing.Size(779, 445);
			this.dataGridViewResult.TabIndex = 0;
			this.dataGridViewResult.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewResult_CellClick);
			this.dataGridViewResult.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewResult_CellEndEdit);
			// 
			// ColumnContractId
			// 
			this.ColumnContractId.DataPropertyName = "ContractId";
			this.ColumnContractId.HeaderText = "Contract ID";
			this.ColumnContractId.Name = "ColumnContractId";
			this.ColumnContractId.ReadOnly = true;
			// 
			// ColumnField
			// 
			this.ColumnField.DataPropertyName = "Field";
			this.ColumnField.HeaderText = "Field";
			this.ColumnField.Name = "ColumnField";
			this.ColumnField.ReadOnly = true;
			// 
			// ColumnFieldValue
			// 
			this.ColumnFieldValue.DataPropertyName = "Value";
			this.ColumnFieldValue.HeaderText = "Value";
			this.ColumnFieldValue.Name = "ColumnFieldValue";
			// 
			// saveFileDialogExport
			// 
			this.saveFileDialogExport.DefaultExt = "csv";
			this.saveFileDialogExport.Filter = "CSV file (*.csv)|*.csv";
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(692, 451);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(75, 23);
			this.buttonSave.TabIndex = 1;
			this.buttonSave.Text = "Save";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(611, 451);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// backgroundWorkerSave
			// 
			this.backgroundWorkerSave.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerSave_DoWork);
			this.backgroundWorkerSave.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerSave_RunWorkerCompleted);
			// 
			// ContractMissingFieldsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(779, 484);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.dataGridViewResult);
			this.MinimumSize = new System.Drawing.Size(300, 300);
			this.Name = "ContractMissingFieldsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Missing Fields";
			this.Load += new System.EventHandler(this.ContractMissingFieldsForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewResult)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceData)).EndInit();
			this.ResumeLayout(false);

        }

        #endregion

        private DataGridView dataGridViewResult;
        private System.Windows.Forms.BindingSource bindingSourceData;
        private DataGridViewTextBoxColumn ColumnContractId;
        private DataGridViewTextBoxColumn ColumnField;
        private DataGridViewTextBoxColumn ColumnFieldValue;
        private SaveFileDialog saveFileDialogExport;
        private Button buttonSave;
        private Button buttonCancel;
        private System.ComponentModel.BackgroundWorker backgroundWorkerSave;
    }
}
