namespace ICCardMatch {
    partial class frmStudentList {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmStudentList));
            this.il = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tvClass = new System.Windows.Forms.TreeView();
            this.dgvCard = new System.Windows.Forms.DataGridView();
            this.colCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAcademy = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colClassName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCardID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBindTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStudentID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnBindCard = new System.Windows.Forms.ToolStripButton();
            this.btnBindCardByClass = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnUnbind = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnReadCardSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.txtStudentCode = new System.Windows.Forms.ToolStripTextBox();
            this.btnQuery = new System.Windows.Forms.ToolStripButton();
            this.wishPagination1 = new WishPagination();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCard)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // il
            // 
            this.il.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il.ImageStream")));
            this.il.TransparentColor = System.Drawing.Color.Transparent;
            this.il.Images.SetKeyName(0, "house.ico");
            this.il.Images.SetKeyName(1, "favicon.ico");
            this.il.Images.SetKeyName(2, "folder.ico");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tvClass);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dgvCard);
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip1);
            this.splitContainer1.Panel2.Controls.Add(this.wishPagination1);
            this.splitContainer1.Size = new System.Drawing.Size(1098, 661);
            this.splitContainer1.SplitterDistance = 226;
            this.splitContainer1.TabIndex = 2;
            // 
            // tvClass
            // 
            this.tvClass.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvClass.ImageIndex = 0;
            this.tvClass.ImageList = this.il;
            this.tvClass.Location = new System.Drawing.Point(0, 0);
            this.tvClass.Name = "tvClass";
            this.tvClass.SelectedImageIndex = 0;
            this.tvClass.Size = new System.Drawing.Size(226, 661);
            this.tvClass.TabIndex = 0;
            this.tvClass.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvClass_AfterSelect);
            // 
            // dgvCard
            // 
            this.dgvCard.AllowUserToAddRows = false;
            this.dgvCard.AllowUserToDeleteRows = false;
            this.dgvCard.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCard.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCode,
            this.colName,
            this.colSex,
            this.colAcademy,
            this.colClassName,
            this.colCardID,
            this.colBindTime,
            this.colStudentID});
            this.dgvCard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCard.Location = new System.Drawing.Point(0, 27);
            this.dgvCard.Name = "dgvCard";
            this.dgvCard.ReadOnly = true;
            this.dgvCard.RowTemplate.Height = 27;
            this.dgvCard.Size = new System.Drawing.Size(868, 592);
            this.dgvCard.TabIndex = 4;
            // 
            // colCode
            // 
            this.colCode.DataPropertyName = "StudentCode";
            this.colCode.HeaderText = "学号";
            this.colCode.Name = "colCode";
            this.colCode.ReadOnly = true;
            // 
            // colName
            // 
            this.colName.DataPropertyName = "RealName";
            this.colName.HeaderText = "姓名";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 80;
            // 
            // colSex
            // 
            this.colSex.DataPropertyName = "Sex";
            this.colSex.HeaderText = "性别";
            this.colSex.Name = "colSex";
            this.colSex.ReadOnly = true;
            this.colSex.Width = 70;
            // 
            // colAcademy
            // 
            this.colAcademy.DataPropertyName = "Academy";
            this.colAcademy.HeaderText = "所在院系";
            this.colAcademy.Name = "colAcademy";
            this.colAcademy.ReadOnly = true;
            this.colAcademy.Width = 180;
            // 
            // colClassName
            // 
            this.colClassName.DataPropertyName = "ClassName";
            this.colClassName.HeaderText = "所在班级";
            this.colClassName.Name = "colClassName";
            this.colClassName.ReadOnly = true;
            // 
            // colCardID
            // 
            this.colCardID.DataPropertyName = "CardID";
            this.colCardID.HeaderText = "绑定卡号";
            this.colCardID.Name = "colCardID";
            this.colCardID.ReadOnly = true;
            this.colCardID.Width = 120;
            // 
            // colBindTime
            // 
            this.colBindTime.DataPropertyName = "BindTime";
            this.colBindTime.HeaderText = "绑定时间";
            this.colBindTime.Name = "colBindTime";
            this.colBindTime.ReadOnly = true;
            this.colBindTime.Width = 140;
            // 
            // colStudentID
            // 
            this.colStudentID.DataPropertyName = "StudentID";
            this.colStudentID.HeaderText = "StudentID";
            this.colStudentID.Name = "colStudentID";
            this.colStudentID.ReadOnly = true;
            this.colStudentID.Visible = false;
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnBindCard,
            this.btnBindCardByClass,
            this.toolStripSeparator2,
            this.btnUnbind,
            this.toolStripSeparator1,
            this.btnReadCardSearch,
            this.toolStripSeparator3,
            this.toolStripLabel1,
            this.txtStudentCode,
            this.btnQuery});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(868, 27);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnBindCard
            // 
            this.btnBindCard.Image = global::ICCardMatch.Properties.Resources.card;
            this.btnBindCard.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBindCard.Name = "btnBindCard";
            this.btnBindCard.Size = new System.Drawing.Size(112, 24);
            this.btnBindCard.Text = "绑定卡号(&B)";
            this.btnBindCard.Click += new System.EventHandler(this.btnBindCard_Click);
            // 
            // btnBindCardByClass
            // 
            this.btnBindCardByClass.Image = global::ICCardMatch.Properties.Resources.batcard;
            this.btnBindCardByClass.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBindCardByClass.Name = "btnBindCardByClass";
            this.btnBindCardByClass.Size = new System.Drawing.Size(173, 24);
            this.btnBindCardByClass.Text = "按班批量绑定卡号(&C)";
            this.btnBindCardByClass.Click += new System.EventHandler(this.btnBindCardByClass_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
            // 
            // btnUnbind
            // 
            this.btnUnbind.Image = global::ICCardMatch.Properties.Resources.disconnection_net;
            this.btnUnbind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnUnbind.Name = "btnUnbind";
            this.btnUnbind.Size = new System.Drawing.Size(93, 24);
            this.btnUnbind.Text = "解除绑定";
            this.btnUnbind.Click += new System.EventHandler(this.btnUnbind_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
            // 
            // btnReadCardSearch
            // 
            this.btnReadCardSearch.Image = global::ICCardMatch.Properties.Resources.ic;
            this.btnReadCardSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnReadCardSearch.Name = "btnReadCardSearch";
            this.btnReadCardSearch.Size = new System.Drawing.Size(111, 24);
            this.btnReadCardSearch.Text = "读卡查找(&F)";
            this.btnReadCardSearch.Click += new System.EventHandler(this.btnReadCardSearch_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(79, 24);
            this.toolStripLabel1.Text = "学号/姓名:";
            // 
            // txtStudentCode
            // 
            this.txtStudentCode.Name = "txtStudentCode";
            this.txtStudentCode.Size = new System.Drawing.Size(140, 27);
            this.txtStudentCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtStudentCode_KeyDown);
            // 
            // btnQuery
            // 
            this.btnQuery.Image = global::ICCardMatch.Properties.Resources.find;
            this.btnQuery.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(81, 24);
            this.btnQuery.Text = "查询(&F)";
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // wishPagination1
            // 
            this.wishPagination1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.wishPagination1.Location = new System.Drawing.Point(0, 619);
            this.wishPagination1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.wishPagination1.Name = "wishPagination1";
            this.wishPagination1.PageCount = 1;
            this.wishPagination1.PageIndex = 1;
            this.wishPagination1.RecordCount = 0;
            this.wishPagination1.Size = new System.Drawing.Size(868, 42);
            this.wishPagination1.TabIndex = 0;
            this.wishPagination1.OnPageChange += new PageChangeHandler(this.wishPagination1_OnPageChange);
            // 
            // frmStudentList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1098, 661);
            this.Controls.Add(this.splitContainer1);
            this.Name = "frmStudentList";
            this.Text = "学生绑定管理";
            this.Load += new System.EventHandler(this.frmStudentList_Load);
            this.Shown += new System.EventHandler(this.frmStudentList_Shown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCard)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.ImageList il;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView tvClass;
        private WishPagination wishPagination1;
        private System.Windows.Forms.DataGridView dgvCard;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripTextBox txtStudentCode;
        private System.Windows.Forms.ToolStripButton btnQuery;
        private System.Windows.Forms.ToolStripButton btnBindCard;
        private System.Windows.Forms.ToolStripButton btnBindCardByClass;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAcademy;
        private System.Windows.Forms.DataGridViewTextBoxColumn colClassName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCardID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBindTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStudentID;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnUnbind;
        private System.Windows.Forms.ToolStripButton btnReadCardSearch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    }
}
