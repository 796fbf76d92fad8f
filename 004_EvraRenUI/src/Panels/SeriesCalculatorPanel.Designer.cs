namespace EvraRen.UI.Panels
{
    partial class SeriesCalculatorPanel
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SeriesCalculatorPanel));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._opAdd = new FontMercury.Sharp.IconButton();
            this._opSub = new FontMercury.Sharp.IconButton();
            this._opMul = new FontMercury.Sharp.IconButton();
            this._opDiv = new FontMercury.Sharp.IconButton();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
            this._e = new FontMercury.Sharp.IconButton();
            this._pi = new FontMercury.Sharp.IconButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._min = new FontMercury.Sharp.IconButton();
            this._max = new FontMercury.Sharp.IconButton();
            this._pow = new FontMercury.Sharp.IconButton();
            this._sqrt = new FontMercury.Sharp.IconButton();
            this._sin = new FontMercury.Sharp.IconButton();
            this._sinh = new FontMercury.Sharp.IconButton();
            this._asin = new FontMercury.Sharp.IconButton();
            this._cos = new FontMercury.Sharp.IconButton();
            this._cosh = new FontMercury.Sharp.IconButton();
            this._acos = new FontMercury.Sharp.IconButton();
            this._abs = new FontMercury.Sharp.IconButton();
            this._sign = new FontMercury.Sharp.IconButton();
            this._tan = new FontMercury.Sharp.IconButton();
            this._tanh = new FontMercury.Sharp.IconButton();
            this._atan = new FontMercury.Sharp.IconButton();
            this._atan2 = new FontMercury.Sharp.IconButton();
            this._exp = new FontMercury.Sharp.IconButton();
            this._log = new FontMercury.Sharp.IconButton();
            this._log10 = new FontMercury.Sharp.IconButton();
            this._floor = new FontMercury.Sharp.IconButton();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._round = new FontMercury.Sharp.IconButton();
            this._truncate = new FontMercury.Sharp.IconButton();
            this._ceiling = new FontMercury.Sharp.IconButton();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this._average = new FontMercury.Sharp.IconButton();
            this._parentheses = new FontMercury.Sharp.IconButton();
            this._undo = new FontMercury.Sharp.IconButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this._previous = new FontMercury.Sharp.IconButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.flowLayoutPanel6.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.flowLayoutPanel1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this._opAdd);
            this.flowLayoutPanel1.Controls.Add(this._opSub);
            this.flowLayoutPanel1.Controls.Add(this._opMul);
            this.flowLayoutPanel1.Controls.Add(this._opDiv);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _opAdd
            // 
            resources.ApplyResources(this._opAdd, "_opAdd");
            this._opAdd.IconChar = FontMercury.Sharp.IconChar.None;
            this._opAdd.IconColor = System.Drawing.Color.Black;
            this._opAdd.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._opAdd.Name = "_opAdd";
            this._opAdd.RealText = "";
            this.toolTip1.SetToolTip(this._opAdd, resources.GetString("_opAdd.ToolTip"));
            this._opAdd.UseVisualStyleBackColor = true;
            // 
            // _opSub
            // 
            resources.ApplyResources(this._opSub, "_opSub");
            this._opSub.IconChar = FontMercury.Sharp.IconChar.None;
            this._opSub.IconColor = System.Drawing.Color.Black;
            this._opSub.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._opSub.Name = "_opSub";
            this._opSub.RealText = "";
            this.toolTip1.SetToolTip(this._opSub, resources.GetString("_opSub.ToolTip"));
            this._opSub.UseVisualStyleBackColor = true;
            // 
            // _opMul
            // 
            resources.ApplyResources(this._opMul, "_opMul");
            this._opMul.IconChar = FontMercury.Sharp.IconChar.None;
            this._opMul.IconColor = System.Drawing.Color.Black;
            this._opMul.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._opMul.Name = "_opMul";
            this._opMul.RealText = "";
            this.toolTip1.SetToolTip(this._opMul, resources.GetString("_opMul.ToolTip"));
            this._opMul.UseVisualStyleBackColor = true;
            // 
            // _opDiv
            // 
            resources.ApplyResources(this._opDiv, "_opDiv");
            this._opDiv.IconChar = FontMercury.Sharp.IconChar.None;
            this._opDiv.IconColor = System.Drawing.Color.Black;
            this._opDiv.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._opDiv.Name = "_opDiv";
            this._opDiv.RealText = "";
            this.toolTip1.SetToolTip(this._opDiv, resources.GetString("_opDiv.ToolTip"));
            this._opDiv.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel3
            // 
            resources.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
            this.flowLayoutPanel3.Controls.Add(this.tableLayoutPanel4);
            this.flowLayoutPanel3.Controls.Add(this.groupBox4);
            this.flowLayoutPanel3.Controls.Add(this.tableLayoutPanel3);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.groupBox5, 1, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // groupBox5
            // 
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Controls.Add(this.flowLayoutPanel6);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // flowLayoutPanel6
            // 
            resources.ApplyResources(this.flowLayoutPanel6, "flowLayoutPanel6");
            this.flowLayoutPanel6.Controls.Add(this._e);
            this.flowLayoutPanel6.Controls.Add(this._pi);
            this.flowLayoutPanel6.Name = "flowLayoutPanel6";
            // 
            // _e
            // 
            resources.ApplyResources(this._e, "_e");
            this._e.IconChar = FontMercury.Sharp.IconChar.None;
            this._e.IconColor = System.Drawing.Color.Black;
            this._e.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._e.Name = "_e";
            this._e.RealText = "";
            this.toolTip1.SetToolTip(this._e, resources.GetString("_e.ToolTip"));
            this._e.UseVisualStyleBackColor = true;
            // 
            // _pi
            // 
            resources.ApplyResources(this._pi, "_pi");
            this._pi.IconChar = FontMercury.Sharp.IconChar.None;
            this._pi.IconColor = System.Drawing.Color.Black;
            this._pi.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._pi.Name = "_pi";
            this._pi.RealText = "";
            this.toolTip1.SetToolTip(this._pi, resources.GetString("_pi.ToolTip"));
            this._pi.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.tableLayoutPanel1);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._min, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._max, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._pow, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._sqrt, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this._sin, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._sinh, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._asin, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._cos, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._cosh, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._acos, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this._abs, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this._sign, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this._tan, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._tanh, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._atan, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this._atan2, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this._exp, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._log, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this._log10, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this._floor, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _min
            // 
            resources.ApplyResources(this._min, "_min");
            this._min.IconChar = FontMercury.Sharp.IconChar.None;
            this._min.IconColor = System.Drawing.Color.Black;
            this._min.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._min.Name = "_min";
            this._min.RealText = "";
            this.toolTip1.SetToolTip(this._min, resources.GetString("_min.ToolTip"));
            this._min.UseVisualStyleBackColor = true;
            // 
            // _max
            // 
            resources.ApplyResources(this._max, "_max");
            this._max.IconChar = FontMercury.Sharp.IconChar.None;
            this._max.IconColor = System.Drawing.Color.Black;
            this._max.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._max.Name = "_max";
            this._max.RealText = "";
            this.toolTip1.SetToolTip(this._max, resources.GetString("_max.ToolTip"));
            this._max.UseVisualStyleBackColor = true;
            // 
            // _pow
            // 
            resources.ApplyResources(this._pow, "_pow");
            this._pow.IconChar = FontMercury.Sharp.IconChar.None;
            this._pow.IconColor = System.Drawing.Color.Black;
            this._pow.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._pow.Name = "_pow";
            this._pow.RealText = "";
            this.toolTip1.SetToolTip(this._pow, resources.GetString("_pow.ToolTip"));
            this._pow.UseVisualStyleBackColor = true;
            // 
            // _sqrt
            // 
            resources.ApplyResources(this._sqrt, "_sqrt");
            this._sqrt.IconChar = FontMercury.Sharp.IconChar.None;
            this._sqrt.IconColor = System.Drawing.Color.Black;
            this._sqrt.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._sqrt.Name = "_sqrt";
            this._sqrt.RealText = "";
            this.toolTip1.SetToolTip(this._sqrt, resources.GetString("_sqrt.ToolTip"));
            this._sqrt.UseVisualStyleBackColor = true;
            // 
            // _sin
            // 
            resources.ApplyResources(this._sin, "_sin");
            this._sin.IconChar = FontMercury.Sharp.IconChar.None;
            this._sin.IconColor = System.Drawing.Color.Black;
            this._sin.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._sin.Name = "_sin";
            this._sin.RealText = "";
            this.toolTip1.SetToolTip(this._sin, resources.GetString("_sin.ToolTip"));
            this._sin.UseVisualStyleBackColor = true;
            // 
            // _sinh
            // 
            resources.ApplyResources(this._sinh, "_sinh");
            this._sinh.IconChar = FontMercury.Sharp.IconChar.None;
            this._sinh.IconColor = System.Drawing.Color.Black;
            this._sinh.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._sinh.Name = "_sinh";
            this._sinh.RealText = "";
            this.toolTip1.SetToolTip(this._sinh, resources.GetString("_sinh.ToolTip"));
            this._sinh.UseVisualStyleBackColor = true;
            // 
            // _asin
            // 
            resources.ApplyResources(this._asin, "_asin");
            this._asin.IconChar = FontMercury.Sharp.IconChar.None;
            this._asin.IconColor = System.Drawing.Color.Black;
            this._asin.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._asin.Name = "_asin";
            this._asin.RealText = "";
            this.toolTip1.SetToolTip(this._asin, resources.GetString("_asin.ToolTip"));
            this._asin.UseVisualStyleBackColor = true;
            // 
            // _cos
            // 
            resources.ApplyResources(this._cos, "_cos");
            this._cos.IconChar = FontMercury.Sharp.IconChar.None;
            this._cos.IconColor = System.Drawing.Color.Black;
            this._cos.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._cos.Name = "_cos";
            this._cos.RealText = "";
            this.toolTip1.SetToolTip(this._cos, resources.GetString("_cos.ToolTip"));
            this._cos.UseVisualStyleBackColor = true;
            // 
            // _cosh
            // 
            resources.ApplyResources(this._cosh, "_cosh");
            this._cosh.IconChar = FontMercury.Sharp.IconChar.None;
            this._cosh.IconColor = System.Drawing.Color.Black;
            this._cosh.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._cosh.Name = "_cosh";
            this._cosh.RealText = "";
            this.toolTip1.SetToolTip(this._cosh, resources.GetString("_cosh.ToolTip"));
            this._cosh.UseVisualStyleBackColor = true;
            // 
            // _acos
            // 
            resources.ApplyResources(this._acos, "_acos");
            this._acos.IconChar = FontMercury.Sharp.IconChar.None;
            this._acos.IconColor = System.Drawing.Color.Black;
            this._acos.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._acos.Name = "_acos";
            this._acos.RealText = "";
            this.toolTip1.SetToolTip(this._acos, resources.GetString("_acos.ToolTip"));
            this._acos.UseVisualStyleBackColor = true;
            // 
            // _abs
            // 
            resources.ApplyResources(this._abs, "_abs");
            this._abs.IconChar = FontMercury.Sharp.IconChar.None;
            this._abs.IconColor = System.Drawing.Color.Black;
            this._abs.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._abs.Name = "_abs";
            this._abs.RealText = "";
            this.toolTip1.SetToolTip(this._abs, resources.GetString("_abs.ToolTip"));
            this._abs.UseVisualStyleBackColor = true;
            // 
            // _sign
            // 
            resources.ApplyResources(this._sign, "_sign");
            this._sign.IconChar = FontMercury.Sharp.IconChar.None;
            this._sign.IconColor = System.Drawing.Color.Black;
            this._sign.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._sign.Name = "_sign";
            this._sign.RealText = "";
            this.toolTip1.SetToolTip(this._sign, resources.GetString("_sign.ToolTip"));
            this._sign.UseVisualStyleBackColor = true;
            // 
            // _tan
            // 
            resources.ApplyResources(this._tan, "_tan");
            this._tan.IconChar = FontMercury.Sharp.IconChar.None;
            this._tan.IconColor = System.Drawing.Color.Black;
            this._tan.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._tan.Name = "_tan";
            this._tan.RealText = "";
            this.toolTip1.SetToolTip(this._tan, resources.GetString("_tan.ToolTip"));
            this._tan.UseVisualStyleBackColor = true;
            // 
            // _tanh
            // 
            resources.ApplyResources(this._tanh, "_tanh");
            this._tanh.IconChar = FontMercury.Sharp.IconChar.None;
            this._tanh.IconColor = System.Drawing.Color.Black;
            this._tanh.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._tanh.Name = "_tanh";
            this._tanh.RealText = "";
            this.toolTip1.SetToolTip(this._tanh, resources.GetString("_tanh.ToolTip"));
            this._tanh.UseVisualStyleBackColor = true;
            // 
            // _atan
            // 
            resources.ApplyResources(this._atan, "_atan");
            this._atan.IconChar = FontMercury.Sharp.IconChar.None;
            this._atan.IconColor = System.Drawing.Color.Black;
            this._atan.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._atan.Name = "_atan";
            this._atan.RealText = "";
            this.toolTip1.SetToolTip(this._atan, resources.GetString("_atan.ToolTip"));
            this._atan.UseVisualStyleBackColor = true;
            // 
            // _atan2
            // 
            resources.ApplyResources(this._atan2, "_atan2");
            this._atan2.IconChar = FontMercury.Sharp.IconChar.None;
            this._atan2.IconColor = System.Drawing.Color.Black;
            this._atan2.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._atan2.Name = "_atan2";
            this._atan2.RealText = "";
            this.toolTip1.SetToolTip(this._atan2, resources.GetString("_atan2.ToolTip"));
            this._atan2.UseVisualStyleBackColor = true;
            // 
            // _exp
            // 
            resources.ApplyResources(this._exp, "_exp");
            this._exp.IconChar = FontMercury.Sharp.IconChar.None;
            this._exp.IconColor = System.Drawing.Color.Black;
            this._exp.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._exp.Name = "_exp";
            this._exp.RealText = "";
            this.toolTip1.SetToolTip(this._exp, resources.GetString("_exp.ToolTip"));
            this._exp.UseVisualStyleBackColor = true;
            // 
            // _log
            // 
            resources.ApplyResources(this._log, "_log");
            this._log.IconChar = FontMercury.Sharp.IconChar.None;
            this._log.IconColor = System.Drawing.Color.Black;
            this._log.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._log.Name = "_log";
            this._log.RealText = "";
            this.toolTip1.SetToolTip(this._log, resources.GetString("_log.ToolTip"));
            this._log.UseVisualStyleBackColor = true;
            // 
            // _log10
            // 
            resources.ApplyResources(this._log10, "_log10");
            this._log10.IconChar = FontMercury.Sharp.IconChar.None;
            this._log10.IconColor = System.Drawing.Color.Black;
            this._log10.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._log10.Name = "_log10";
            this._log10.RealText = "";
            this.toolTip1.SetToolTip(this._log10, resources.GetString("_log10.ToolTip"));
            this._log10.UseVisualStyleBackColor = true;
            // 
            // _floor
            // 
            resources.ApplyResources(this._floor, "_floor");
            this._floor.IconChar = FontMercury.Sharp.IconChar.None;
            this._floor.IconColor = System.Drawing.Color.Black;
            this._floor.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._floor.Name = "_floor";
            this._floor.RealText = "";
            this.toolTip1.SetToolTip(this._floor, resources.GetString("_floor.ToolTip"));
            this._floor.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 4);
            this.tableLayoutPanel2.Controls.Add(this._round, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._truncate, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this._ceiling, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _round
            // 
            resources.ApplyResources(this._round, "_round");
            this._round.IconChar = FontMercury.Sharp.IconChar.None;
            this._round.IconColor = System.Drawing.Color.Black;
            this._round.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._round.Name = "_round";
            this._round.RealText = "";
            this.toolTip1.SetToolTip(this._round, resources.GetString("_round.ToolTip"));
            this._round.UseVisualStyleBackColor = true;
            // 
            // _truncate
            // 
            resources.ApplyResources(this._truncate, "_truncate");
            this._truncate.IconChar = FontMercury.Sharp.IconChar.None;
            this._truncate.IconColor = System.Drawing.Color.Black;
            this._truncate.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._truncate.Name = "_truncate";
            this._truncate.RealText = "";
            this.toolTip1.SetToolTip(this._truncate, resources.GetString("_truncate.ToolTip"));
            this._truncate.UseVisualStyleBackColor = true;
            // 
            // _ceiling
            // 
            resources.ApplyResources(this._ceiling, "_ceiling");
            this._ceiling.IconChar = FontMercury.Sharp.IconChar.None;
            this._ceiling.IconColor = System.Drawing.Color.Black;
            this._ceiling.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._ceiling.Name = "_ceiling";
            this._ceiling.RealText = "";
            this.toolTip1.SetToolTip(this._ceiling, resources.GetString("_ceiling.ToolTip"));
            this._ceiling.UseVisualStyleBackColor = true;
            //
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.groupBox6, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.groupBox2, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // groupBox6
            // 
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Controls.Add(this.flowLayoutPanel2);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this._average);
            this.flowLayoutPanel2.Controls.Add(this._parentheses);
            this.flowLayoutPanel2.Controls.Add(this._undo);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // _average
            // 
            resources.ApplyResources(this._average, "_average");
            this._average.IconChar = FontMercury.Sharp.IconChar.None;
            this._average.IconColor = System.Drawing.Color.Black;
            this._average.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._average.Name = "_average";
            this._average.RealText = "";
            this.toolTip1.SetToolTip(this._average, resources.GetString("_average.ToolTip"));
            this._average.UseVisualStyleBackColor = true;
            // 
            // _parentheses
            // 
            resources.ApplyResources(this._parentheses, "_parentheses");
            this._parentheses.IconChar = FontMercury.Sharp.IconChar.None;
            this._parentheses.IconColor = System.Drawing.Color.Black;
            this._parentheses.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._parentheses.Name = "_parentheses";
            this._parentheses.RealText = "";
            this.toolTip1.SetToolTip(this._parentheses, resources.GetString("_parentheses.ToolTip"));
            this._parentheses.UseVisualStyleBackColor = true;
            // 
            // _undo
            // 
            resources.ApplyResources(this._undo, "_undo");
            this._undo.IconChar = FontMercury.Sharp.IconChar.None;
            this._undo.IconColor = System.Drawing.Color.Black;
            this._undo.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._undo.Name = "_undo";
            this._undo.RealText = "";
            this.toolTip1.SetToolTip(this._undo, resources.GetString("_undo.ToolTip"));
            this._undo.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.flowLayoutPanel4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // flowLayoutPanel4
            // 
            resources.ApplyResources(this.flowLayoutPanel4, "flowLayoutPanel4");
            this.flowLayoutPanel4.Controls.Add(this._previous);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            // 
            // _previous
            // 
            resources.ApplyResources(this._previous, "_previous");
            this._previous.IconChar = FontMercury.Sharp.IconChar.None;
            this._previous.IconColor = System.Drawing.Color.Black;
            this._previous.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._previous.Name = "_previous";
            this._previous.RealText = "";
            this.toolTip1.SetToolTip(this._previous, resources.GetString("_previous.ToolTip"));
            this._previous.UseVisualStyleBackColor = true;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 30000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // SeriesCalculatorPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.flowLayoutPanel3);
            this.Name = "SeriesCalculatorPanel";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.flowLayoutPanel6.ResumeLayout(false);
            this.flowLayoutPanel6.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Private fields

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private FontMercury.Sharp.IconButton _opAdd;
        private FontMercury.Sharp.IconButton _abs;
        private FontMercury.Sharp.IconButton _e;
        private FontMercury.Sharp.IconButton _opSub;
        private FontMercury.Sharp.IconButton _opMul;
        private FontMercury.Sharp.IconButton _opDiv;
        private FontMercury.Sharp.IconButton _asin;
        private FontMercury.Sharp.IconButton _atan;
        private FontMercury.Sharp.IconButton _atan2;
        private FontMercury.Sharp.IconButton _ceiling;
        private FontMercury.Sharp.IconButton _exp;
        private FontMercury.Sharp.IconButton _floor;
        private FontMercury.Sharp.IconButton _log;
        private FontMercury.Sharp.IconButton _log10;
        private FontMercury.Sharp.IconButton _max;
        private FontMercury.Sharp.IconButton _min;
        private FontMercury.Sharp.IconButton _pow;
        private FontMercury.Sharp.IconButton _round;
        private FontMercury.Sharp.IconButton _sin;
        private FontMercury.Sharp.IconButton _sinh;
        private FontMercury.Sharp.IconButton _sqrt;
        private FontMercury.Sharp.IconButton _tan;
        private FontMercury.Sharp.IconButton _tanh;
        private FontMercury.Sharp.IconButton _truncate;
        private FontMercury.Sharp.IconButton _pi;
        private FontMercury.Sharp.IconButton _parentheses;
        private FontMercury.Sharp.IconButton _undo;
        private FontMercury.Sharp.IconButton _cos;
        private FontMercury.Sharp.IconButton _cosh;
        private FontMercury.Sharp.IconButton _acos;
        private FontMercury.Sharp.IconButton _sign;
        private FontMercury.Sharp.IconButton _previous;
        private FontMercury.Sharp.IconButton _average;

        #endregion
    }
}
