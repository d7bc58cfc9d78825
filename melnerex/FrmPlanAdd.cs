/*
 * Dialog that creates a plan or edits one, backed by PlanBIZ's local data context. The caller sets
 * _FrmSetting and, for an edit, _ID before the form loads. The Load handler fills the label list
 * and reads the plan into _plan; whether _plan is null later decides whether Save inserts or
 * updates. Save checks the name, copies every field from the controls, writes the row, updates the
 * main window's list and raises the cache flag. When logged in, it also starts uploading that
 * plan. The form closes only after a successful save.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Bussiness;
using Dornelor;
using Model;

namespace melnerex
{
    /// <summary>
    /// 新建或编辑计划
    /// </summary>
    public class FrmPlanAdd : Form
    {
        /// <summary>
        /// 主窗体
        /// </summary>
        public FrmSetting _FrmSetting;
        /// <summary>
        /// 计划ID，0为新建
        /// </summary>
        public int _ID = 0;

        private PlanBIZ _planBIZ = new PlanBIZ();
        /// <summary>
        /// 正在编辑的计划，新建时为空
        /// </summary>
        private Plan _plan;

        private TextBox txtName = new TextBox();
        private TextBox txtContent = new TextBox();
        private ComboBox cmbLabel = new ComboBox();
        private ComboBox cmbPriority = new ComboBox();
        private ComboBox cmbStatus = new ComboBox();
        private DateTimePicker dtpStart = new DateTimePicker();
        private DateTimePicker dtpEnd = new DateTimePicker();

        public FrmPlanAdd()
        {
            Font = new Font("微软雅黑", 9F);
            txtContent.Multiline = true;
            txtContent.ScrollBars = ScrollBars.Vertical;
            cmbPriority.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPriority.Items.AddRange(new object[] { "1", "2", "3", "4", "5" });
            // Index 2 is the item "3", the same priority that Load falls back to when a plan has
            // none.
            cmbPriority.SelectedIndex = 2;
            cmbStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbStatus.Items.AddRange(new object[] { "未开始", "进行中", "已完成" });
            cmbStatus.SelectedIndex = 0;
            foreach (DateTimePicker dtp in new[] { dtpStart, dtpEnd })
            {
                dtp.Format = DateTimePickerFormat.Custom;
                dtp.CustomFormat = "yyyy-MM-dd HH:mm";
            }
            // A new plan defaults to a one-hour span that starts now.
            dtpEnd.Value = dtpStart.Value.AddHours(1);

            AddRow("名称", txtName, 20, 24);
            AddRow("内容", txtContent, 56, 100);
            AddRow("标签", cmbLabel, 168, 24);
            AddRow("优先级", cmbPriority, 204, 24);
            AddRow("状态", cmbStatus, 240, 24);
            AddRow("开始时间", dtpStart, 276, 24);
            AddRow("结束时间", dtpEnd, 312, 24);

            Button btnSave = new Button();
            btnSave.Text = "保存";
            btnSave.SetBounds(196, 356, 90, 30);
            btnSave.Click += (s, e) => Save();
            Button btnCancel = new Button();
            btnCancel.Text = "取消";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(296, 356, 90, 30);
            Controls.Add(btnSave);
            Controls.Add(btnCancel);

            Text = "新建计划";
            CancelButton = btnCancel;
            BackColor = Color.White;
            ClientSize = new Size(420, 404);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Load += FrmPlanAdd_Load;
        }

        private void AddRow(string caption, Control control, int top, int height)
        {
            Label label = new Label();
            label.Text = caption;
            label.TextAlign = ContentAlignment.MiddleRight;
            label.SetBounds(10, top, 70, 24);
            // Controls start at x 86 with width 300, ending at 386 inside the 420-wide client
            // area; only the content box is taller, at 100 px.
            control.SetBounds(86, top, 300, height);
            Controls.Add(label);
            Controls.Add(control);
        }

        /// <summary>
        /// 填入已有标签；编辑时读出计划
        /// </summary>
        private void FrmPlanAdd_Load(object sender, EventArgs e)
        {
            // cmbLabel keeps the editable default style, so a label not in the fetched list can
            // still be typed.
            cmbLabel.Items.AddRange(_planBIZ.FetchLabelCategoryList().ToArray());
            if (_ID > 0)
            {
                // A failed lookup leaves _plan null, so the form stays a new-plan form and Save
                // would insert.
                _plan = _planBIZ.Callano_DbContext.Plan.Fetch(_ID);
            }
            if (_plan == null)
            {
                return;
            }
            Text = "编辑计划";
            txtName.Text = _plan.PLANNAME;
            txtContent.Text = _plan.CONTENT;
            cmbLabel.Text = _plan.PLANTYPE;
            // Priorities are stored as 1 to 5, which matches the item texts; a missing value shows
            // as "3".
            cmbPriority.SelectedItem = (_plan.PRIORIRY_CODE ?? 3).ToString();
            int status = _plan.PLANSTATUS ?? Plan.Status.NotStart.ToInt();
            // Status codes are 1-based while the combo is 0-based, so status 2 selects index 1. A
            // missing status counts as NotStart, and any value outside NotStart..Over, such as 7,
            // selects index 0.
            cmbStatus.SelectedIndex = status >= Plan.Status.NotStart.ToInt() && status <= Plan.Status.Over.ToInt() ? status - 1 : 0;
            dtpStart.Value = _plan.STARTTIME ?? DateTime.Now;
            // A missing end time falls back to the start time just set.
            dtpEnd.Value = _plan.ENDTIME ?? dtpStart.Value;
        }

        /// <summary>
        /// 保存到本地库，刷新主窗体列表；已登录时上传该计划
        /// </summary>
        private void Save()
        {
            if (txtName.Text.Trim().Length == 0)
            {
                new FrmMsg("请输入计划名称！").ShowDialog(this);
                return;
            }
            bool isNew = _plan == null;
            Plan plan = isNew ? new Plan() : _plan;
            plan.PLANNAME = txtName.Text.Trim();
            plan.CONTENT = txtContent.Text;
            plan.PLANTYPE = cmbLabel.Text.Trim();
            // Adding 1 turns the 0-based indexes back into the 1-based codes that Load reads.
            plan.PRIORIRY_CODE = cmbPriority.SelectedIndex + 1;
            plan.PLANSTATUS = cmbStatus.SelectedIndex + 1;
            plan.STARTTIME = dtpStart.Value;
            plan.ENDTIME = dtpEnd.Value;
            // EDITTIME and SYNC_FLAG are set on every save, insert or update alike.
            plan.EDITTIME = DateTime.Now;
            plan.SYNC_FLAG = 0;
            ExecuteResult result;
            if (isNew)
            {
                // Only new plans get a GUID, ADDTIME (equal to EDITTIME) and DELETE_FLAG, so an
                // edit keeps the values it was loaded with.
                plan.PLANGUID = Guid.NewGuid().ToString();
                plan.ADDTIME = plan.EDITTIME;
                plan.DELETE_FLAG = 0;
                result = _planBIZ.Callano_DbContext.Plan.Insert(plan);
                // The new ID is copied back so that the list entry and the upload refer to the
                // stored row.
                plan.ID = result.ID;
            }
            else
            {
                result = _planBIZ.Callano_DbContext.Plan.Update(plan);
            }
            // On failure the dialog stays open, and neither the list nor the cache flag is
            // touched.
            if (!result.Success)
            {
                new FrmMsg("保存失败。详情：" + result.ResultString).ShowDialog(this);
                return;
            }
            if (isNew)
            {
                _FrmSetting.AddPlanTOList(plan);
            }
            else
            {
                _FrmSetting.UpdatePlanOFList(plan);
            }
            // 提醒线程重新读取计划
            Global.IsUpdateCache = true;
            if (Global.LoginSuccess)
            {
                // The upload starts only when Global.LoginSuccess is set; otherwise the change
                // stays only in the local store.
                _FrmSetting.StartSyncPCToCloudTHD((int)plan.ID);
            }
            Close();
        }
    }
}
