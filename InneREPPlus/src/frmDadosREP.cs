/*
 * Builds a fixed dialog that shows a REP device's data, read through the SDK object the caller
 * passes in. The constructor runs five readers in a fixed order: configuration, employer, clock,
 * paper status and device info. Each reader sends one request to the device and then reads its
 * answers into labels, so the request must come before the reads. Between the steps, DoEvents lets
 * the message loop handle pending window messages while the device calls run. Only the
 * paper-status reader checks whether its request succeeded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sdk_Inner_Rep;

namespace InneREPPlus
{
    public class frmDadosREP : Form
    {
        /// <summary>
        /// Set by the constructor from the caller's SDK object and used by every reader; this form
        /// never creates or disposes it.
        /// </summary>
        private InnerRepPlusSDK innerRep;

        /// <summary>
        /// InitializeComponent must run first, because every reader writes to labels it creates,
        /// and innerRep must be set before the first reader runs.
        /// </summary>
        public frmDadosREP(InnerRepPlusSDK pinnerRep)
        {
            InitializeComponent();
            innerRep = pinnerRep;
            System.Windows.Forms.Application.DoEvents();
            LerConfiguracoes();
            System.Windows.Forms.Application.DoEvents();
            LerEmpregador();
            System.Windows.Forms.Application.DoEvents();
            LerDataHora();
            System.Windows.Forms.Application.DoEvents();
            StatusPapel();
            System.Windows.Forms.Application.DoEvents();
            InformacoesREP();
            System.Windows.Forms.Application.DoEvents();
        }

        private void LerConfiguracoes()
        {
            // The request must come before the getters, which read the data it fetched. Its return
            // value is never checked here, so on failure the labels get whatever the getters
            // return.
            innerRep.SolicitarConfiguracoesRep();
            lbiniverao.Text = innerRep.LerInicioHorarioVerao();
            lbfimverao.Text = innerRep.LerFimHorarioVerao();
            lbbarras.Text = innerRep.LerFormatoCartaoBarras();
            lbdig.Text = innerRep.LerNumDigitosFixos();
            lbprox.Text = innerRep.LerFormatoCartaoProx();
        }

        /// <summary>
        /// Sends the employer request, then fills the employer group from its getters; as in
        /// LerConfiguracoes, the request's result is not checked.
        /// </summary>
        private void LerEmpregador()
        {
            innerRep.SolicitarDadosEmpregador();
            lbrazao.Text = innerRep.LerRazaoSocial();
            // The CNPJ and CPF strings are joined with no separator, so both appear back to back
            // in one label.
            lbcnpj.Text = innerRep.LerCNPJ() + innerRep.LerCPF();
            lbcei.Text = innerRep.LerCEI();
            lbendereco.Text = innerRep.LerLocal();
        }

        /// <summary>
        /// Reads the clock once, when the form is built; the label is not refreshed after that.
        /// </summary>
        private void LerDataHora()
        {
            innerRep.SolicitarRelogio();
            lbrelogio.Text = innerRep.LerRelogio();
        }

        /// <summary>
        /// Sends the device-info request, then reads the firmware version, biometric model, status
        /// and serial number into the Informações group.
        /// </summary>
        private void InformacoesREP()
        {
            innerRep.SolicitarInformacoesRep();
            lblVersaoFW.Text = innerRep.LerVersaoFirmware();
            lblModeloBiometrico.Text = innerRep.LerModeloBiometrico();
            lblStatusRep.Text = innerRep.LerStatusRep();
            lblNumSerie.Text = innerRep.LerNumSerieRep();
        }

       
        /// <summary>
        /// Close button handler, wired up in InitializeComponent.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }     

        private void frmDadosREP_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Unlike the other readers, this one only reads the paper code when the request returns 0;
        /// any other return value shows an error text instead.
        /// </summary>
        void StatusPapel()
        {
            int retorno = innerRep.SolicitarStatusPapel(); //Faz Solicitaçao de Status Papel

            if (retorno == 0)
            {
                // Maps the paper code to text: 0 no paper, 1 not installed, 2 open, 3 jammed, and
                // 4 to 7 are paper levels 1 to 4. For example, code 6 is level 6 − 3 = 3. Any
                // other code shows "Indefinido".
                switch (innerRep.LerStatusPapel())
                {
                    case 0:
                        lbimpressora.Text = "Impressora sem papel nível 0";
                        break;
                    case 4:
                        lbimpressora.Text = "Impressora com papel nível 1";
                        break;
                    case 5:
                        lbimpressora.Text = "Impressora com papel nível 2";
                        break;
                    case 6:
                        lbimpressora.Text = "Impressora com papel nível 3";
                        break;
                    case 7:
                        lbimpressora.Text = "Impressora com papel nível 4";
                        break;
                    case 2:
                        lbimpressora.Text = "Impressora aberta";
                        break;
                    case 3:
                        lbimpressora.Text = "papel enroscado";
                        break;
                    case 1:
                        lbimpressora.Text = "Impressora não instalada";
                        break;
                    default:
                        lbimpressora.Text = "Indefinido";
                        break;
                }
            }
            else
            {
                lbimpressora.Text = "Erro ao receber status.";
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent never assigns components, so it stays null here and only
        /// base.Dispose runs, which disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, their positions and their texts. Value labels start as "-" until
        /// the readers overwrite them. Layout is suspended while controls are added and resumed at
        /// the end, so the layout is worked out once.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbcei = new System.Windows.Forms.Label();
            this.lbendereco = new System.Windows.Forms.Label();
            this.lbrazao = new System.Windows.Forms.Label();
            this.lbcnpj = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.button1 = new System.Windows.Forms.Button();
            this.gbxHorarioVerao = new System.Windows.Forms.GroupBox();
            this.lbfimverao = new System.Windows.Forms.Label();
            this.lbiniverao = new System.Windows.Forms.Label();
            this.lblFimHorarioVerao = new System.Windows.Forms.Label();
            this.lblInicioHorarioVerao = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.gbxCartao = new System.Windows.Forms.GroupBox();
            this.lbprox = new System.Windows.Forms.Label();
            this.lbbarras = new System.Windows.Forms.Label();
            this.lbdig = new System.Windows.Forms.Label();
            this.lblFormatoCartaoProx = new System.Windows.Forms.Label();
            this.lblDigitosFixos = new System.Windows.Forms.Label();
            this.lblFormatoCartaoBarras = new System.Windows.Forms.Label();
            this.label33 = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lbrelogio = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lbimpressora = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lblDescNumSerieRep = new System.Windows.Forms.Label();
            this.lblDescStatusRep = new System.Windows.Forms.Label();
            this.lblDescModeloBiometrico = new System.Windows.Forms.Label();
            this.lblDescVersaoFW = new System.Windows.Forms.Label();
            this.lblNumSerie = new System.Windows.Forms.Label();
            this.lblStatusRep = new System.Windows.Forms.Label();
            this.lblModeloBiometrico = new System.Windows.Forms.Label();
            this.lblVersaoFW = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.gbxHorarioVerao.SuspendLayout();
            this.gbxCartao.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbcei);
            this.groupBox1.Controls.Add(this.lbendereco);
            this.groupBox1.Controls.Add(this.lbrazao);
            this.groupBox1.Controls.Add(this.lbcnpj);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(562, 120);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Empregador";
            // 
            // lbcei
            // 
            this.lbcei.AutoSize = true;
            this.lbcei.Location = new System.Drawing.Point(98, 93);
            this.lbcei.Name = "lbcei";
            this.lbcei.Size = new System.Drawing.Size(10, 13);
            this.lbcei.TabIndex = 7;
            this.lbcei.Text = "-";
            // 
            // lbendereco
            // 
            this.lbendereco.AutoSize = true;
            this.lbendereco.Location = new System.Drawing.Point(98, 70);
            this.lbendereco.Name = "lbendereco";
            this.lbendereco.Size = new System.Drawing.Size(10, 13);
            this.lbendereco.TabIndex = 6;
            this.lbendereco.Text = "-";
            // 
            // lbrazao
            // 
            this.lbrazao.AutoSize = true;
            this.lbrazao.Location = new System.Drawing.Point(98, 47);
            this.lbrazao.Name = "lbrazao";
            this.lbrazao.Size = new System.Drawing.Size(10, 13);
            this.lbrazao.TabIndex = 5;
            this.lbrazao.Text = "-";
            // 
            // lbcnpj
            // 
            this.lbcnpj.AutoSize = true;
            this.lbcnpj.Location = new System.Drawing.Point(98, 26);
            this.lbcnpj.Name = "lbcnpj";
            this.lbcnpj.Size = new System.Drawing.Size(10, 13);
            this.lbcnpj.TabIndex = 4;
            this.lbcnpj.Text = "-";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(65, 93);
            this.label4.Name = "label4";
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label4.Size = new System.Drawing.Size(27, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "CEI:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(36, 70);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Endereço:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 47);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label2.Size = new System.Drawing.Size(73, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Razão Social:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(55, 26);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label1.Size = new System.Drawing.Size(37, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "CNPJ:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Image = global::InneREPPlus.Properties.Resources.action_delete;
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Location = new System.Drawing.Point(482, 483);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(92, 25);
            this.button1.TabIndex = 1;
            this.button1.Text = "Fechar";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // gbxHorarioVerao
            // 
            this.gbxHorarioVerao.Controls.Add(this.lbfimverao);
            this.gbxHorarioVerao.Controls.Add(this.lbiniverao);
            this.gbxHorarioVerao.Controls.Add(this.lblFimHorarioVerao);
            this.gbxHorarioVerao.Controls.Add(this.lblInicioHorarioVerao);
            this.gbxHorarioVerao.Controls.Add(this.label30);
            this.gbxHorarioVerao.Controls.Add(this.label29);
            this.gbxHorarioVerao.Location = new System.Drawing.Point(12, 149);
            this.gbxHorarioVerao.Name = "gbxHorarioVerao";
            this.gbxHorarioVerao.Size = new System.Drawing.Size(269, 67);
            this.gbxHorarioVerao.TabIndex = 13;
            this.gbxHorarioVerao.TabStop = false;
            this.gbxHorarioVerao.Text = "Horário de verão";
            // 
            // lbfimverao
            // 
            this.lbfimverao.AutoSize = true;
            this.lbfimverao.Location = new System.Drawing.Point(110, 40);
            this.lbfimverao.Name = "lbfimverao";
            this.lbfimverao.Size = new System.Drawing.Size(10, 13);
            this.lbfimverao.TabIndex = 9;
            this.lbfimverao.Text = "-";
            // 
            // lbiniverao
            // 
            this.lbiniverao.AutoSize = true;
            this.lbiniverao.Location = new System.Drawing.Point(110, 16);
            this.lbiniverao.Name = "lbiniverao";
            this.lbiniverao.Size = new System.Drawing.Size(10, 13);
            this.lbiniverao.TabIndex = 8;
            this.lbiniverao.Text = "-";
            // 
            // lblFimHorarioVerao
            // 
            this.lblFimHorarioVerao.AutoSize = true;
            this.lblFimHorarioVerao.Location = new System.Drawing.Point(110, 40);
            this.lblFimHorarioVerao.Name = "lblFimHorarioVerao";
            this.lblFimHorarioVerao.Size = new System.Drawing.Size(0, 13);
            this.lblFimHorarioVerao.TabIndex = 5;
            // 
            // lblInicioHorarioVerao
            // 
            this.lblInicioHorarioVerao.AutoSize = true;
            this.lblInicioHorarioVerao.Location = new System.Drawing.Point(110, 16);
            this.lblInicioHorarioVerao.Name = "lblInicioHorarioVerao";
            this.lblInicioHorarioVerao.Size = new System.Drawing.Size(0, 13);
            this.lblInicioHorarioVerao.TabIndex = 4;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(15, 40);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(94, 13);
            this.label30.TabIndex = 3;
            this.label30.Text = "Fim Horário Verão:";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(6, 16);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(103, 13);
            this.label29.TabIndex = 2;
            this.label29.Text = "Inicio Horário Verão:";
            // 
            // gbxCartao
            // 
            this.gbxCartao.Controls.Add(this.lbprox);
            this.gbxCartao.Controls.Add(this.lbbarras);
            this.gbxCartao.Controls.Add(this.lbdig);
            this.gbxCartao.Controls.Add(this.lblFormatoCartaoProx);
            this.gbxCartao.Controls.Add(this.lblDigitosFixos);
            this.gbxCartao.Controls.Add(this.lblFormatoCartaoBarras);
            this.gbxCartao.Controls.Add(this.label33);
            this.gbxCartao.Controls.Add(this.label32);
            this.gbxCartao.Controls.Add(this.label31);
            this.gbxCartao.Location = new System.Drawing.Point(12, 227);
            this.gbxCartao.Name = "gbxCartao";
            this.gbxCartao.Size = new System.Drawing.Size(489, 81);
            this.gbxCartao.TabIndex = 14;
            this.gbxCartao.TabStop = false;
            this.gbxCartao.Text = "Cartão";
            // 
            // lbprox
            // 
            this.lbprox.AutoSize = true;
            this.lbprox.Location = new System.Drawing.Point(121, 60);
            this.lbprox.Name = "lbprox";
            this.lbprox.Size = new System.Drawing.Size(10, 13);
            this.lbprox.TabIndex = 13;
            this.lbprox.Text = "-";
            // 
            // lbbarras
            // 
            this.lbbarras.AutoSize = true;
            this.lbbarras.Location = new System.Drawing.Point(121, 16);
            this.lbbarras.Name = "lbbarras";
            this.lbbarras.Size = new System.Drawing.Size(10, 13);
            this.lbbarras.TabIndex = 12;
            this.lbbarras.Text = "-";
            // 
            // lbdig
            // 
            this.lbdig.AutoSize = true;
            this.lbdig.Location = new System.Drawing.Point(121, 37);
            this.lbdig.Name = "lbdig";
            this.lbdig.Size = new System.Drawing.Size(10, 13);
            this.lbdig.TabIndex = 11;
            this.lbdig.Text = "-";
            // 
            // lblFormatoCartaoProx
            // 
            this.lblFormatoCartaoProx.AutoSize = true;
            this.lblFormatoCartaoProx.Location = new System.Drawing.Point(125, 58);
            this.lblFormatoCartaoProx.Name = "lblFormatoCartaoProx";
            this.lblFormatoCartaoProx.Size = new System.Drawing.Size(0, 13);
            this.lblFormatoCartaoProx.TabIndex = 10;
            // 
            // lblDigitosFixos
            // 
            this.lblDigitosFixos.AutoSize = true;
            this.lblDigitosFixos.Location = new System.Drawing.Point(125, 37);
            this.lblDigitosFixos.Name = "lblDigitosFixos";
            this.lblDigitosFixos.Size = new System.Drawing.Size(0, 13);
            this.lblDigitosFixos.TabIndex = 9;
            // 
            // lblFormatoCartaoBarras
            // 
            this.lblFormatoCartaoBarras.AutoSize = true;
            this.lblFormatoCartaoBarras.Location = new System.Drawing.Point(125, 16);
            this.lblFormatoCartaoBarras.Name = "lblFormatoCartaoBarras";
            this.lblFormatoCartaoBarras.Size = new System.Drawing.Size(0, 13);
            this.lblFormatoCartaoBarras.TabIndex = 8;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(51, 37);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(68, 13);
            this.label33.TabIndex = 7;
            this.label33.Text = "Dígitos fixos:";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(15, 60);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(104, 13);
            this.label32.TabIndex = 6;
            this.label32.Text = "Formato cartão prox:";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(6, 16);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(113, 13);
            this.label31.TabIndex = 5;
            this.label31.Text = "Formato cartão barras:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lbrelogio);
            this.groupBox2.Location = new System.Drawing.Point(295, 149);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(279, 67);
            this.groupBox2.TabIndex = 15;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Relógio";
            // 
            // lbrelogio
            // 
            this.lbrelogio.AutoSize = true;
            this.lbrelogio.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbrelogio.Location = new System.Drawing.Point(6, 33);
            this.lbrelogio.Name = "lbrelogio";
            this.lbrelogio.Size = new System.Drawing.Size(14, 20);
            this.lbrelogio.TabIndex = 0;
            this.lbrelogio.Text = "-";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lbimpressora);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Location = new System.Drawing.Point(12, 319);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(452, 60);
            this.groupBox3.TabIndex = 16;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Status da Impressora";
            // 
            // lbimpressora
            // 
            this.lbimpressora.AutoSize = true;
            this.lbimpressora.Location = new System.Drawing.Point(60, 29);
            this.lbimpressora.Name = "lbimpressora";
            this.lbimpressora.Size = new System.Drawing.Size(10, 13);
            this.lbimpressora.TabIndex = 1;
            this.lbimpressora.Text = "-";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 29);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(40, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Status:";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.lblNumSerie);
            this.groupBox4.Controls.Add(this.lblStatusRep);
            this.groupBox4.Controls.Add(this.lblModeloBiometrico);
            this.groupBox4.Controls.Add(this.lblVersaoFW);
            this.groupBox4.Controls.Add(this.lblDescNumSerieRep);
            this.groupBox4.Controls.Add(this.lblDescStatusRep);
            this.groupBox4.Controls.Add(this.lblDescModeloBiometrico);
            this.groupBox4.Controls.Add(this.lblDescVersaoFW);
            this.groupBox4.Location = new System.Drawing.Point(12, 394);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(407, 113);
            this.groupBox4.TabIndex = 17;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Informações";
            // 
            // lblDescNumSerieRep
            // 
            this.lblDescNumSerieRep.AutoSize = true;
            this.lblDescNumSerieRep.Location = new System.Drawing.Point(29, 89);
            this.lblDescNumSerieRep.Name = "lblDescNumSerieRep";
            this.lblDescNumSerieRep.Size = new System.Drawing.Size(87, 13);
            this.lblDescNumSerieRep.TabIndex = 7;
            this.lblDescNumSerieRep.Text = "Número de série:";
            // 
            // lblDescStatusRep
            // 
            this.lblDescStatusRep.AutoSize = true;
            this.lblDescStatusRep.Location = new System.Drawing.Point(38, 66);
            this.lblDescStatusRep.Name = "lblDescStatusRep";
            this.lblDescStatusRep.Size = new System.Drawing.Size(78, 13);
            this.lblDescStatusRep.TabIndex = 6;
            this.lblDescStatusRep.Text = "Status do Rep:";
            // 
            // lblDescModeloBiometrico
            // 
            this.lblDescModeloBiometrico.AutoSize = true;
            this.lblDescModeloBiometrico.Location = new System.Drawing.Point(20, 41);
            this.lblDescModeloBiometrico.Name = "lblDescModeloBiometrico";
            this.lblDescModeloBiometrico.Size = new System.Drawing.Size(96, 13);
            this.lblDescModeloBiometrico.TabIndex = 5;
            this.lblDescModeloBiometrico.Text = "Modelo biométrico:";
            // 
            // lblDescVersaoFW
            // 
            this.lblDescVersaoFW.AutoSize = true;
            this.lblDescVersaoFW.Location = new System.Drawing.Point(19, 16);
            this.lblDescVersaoFW.Name = "lblDescVersaoFW";
            this.lblDescVersaoFW.Size = new System.Drawing.Size(100, 13);
            this.lblDescVersaoFW.TabIndex = 4;
            this.lblDescVersaoFW.Text = "Versão de firmware:";
            // 
            // lblNumSerie
            // 
            this.lblNumSerie.AutoSize = true;
            this.lblNumSerie.Location = new System.Drawing.Point(125, 88);
            this.lblNumSerie.Name = "lblNumSerie";
            this.lblNumSerie.Size = new System.Drawing.Size(10, 13);
            this.lblNumSerie.TabIndex = 12;
            this.lblNumSerie.Text = "-";
            // 
            // lblStatusRep
            // 
            this.lblStatusRep.AutoSize = true;
            this.lblStatusRep.Location = new System.Drawing.Point(125, 66);
            this.lblStatusRep.Name = "lblStatusRep";
            this.lblStatusRep.Size = new System.Drawing.Size(10, 13);
            this.lblStatusRep.TabIndex = 11;
            this.lblStatusRep.Text = "-";
            // 
            // lblModeloBiometrico
            // 
            this.lblModeloBiometrico.AutoSize = true;
            this.lblModeloBiometrico.Location = new System.Drawing.Point(125, 43);
            this.lblModeloBiometrico.Name = "lblModeloBiometrico";
            this.lblModeloBiometrico.Size = new System.Drawing.Size(10, 13);
            this.lblModeloBiometrico.TabIndex = 10;
            this.lblModeloBiometrico.Text = "-";
            // 
            // lblVersaoFW
            // 
            this.lblVersaoFW.AutoSize = true;
            this.lblVersaoFW.Location = new System.Drawing.Point(125, 16);
            this.lblVersaoFW.Name = "lblVersaoFW";
            this.lblVersaoFW.Size = new System.Drawing.Size(10, 13);
            this.lblVersaoFW.TabIndex = 9;
            this.lblVersaoFW.Text = "-";
            // 
            // frmDadosREP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(586, 519);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.gbxCartao);
            this.Controls.Add(this.gbxHorarioVerao);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDadosREP";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dados do REP";
            this.Shown += new System.EventHandler(this.frmDadosREP_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbxHorarioVerao.ResumeLayout(false);
            this.gbxHorarioVerao.PerformLayout();
            this.gbxCartao.ResumeLayout(false);
            this.gbxCartao.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Controls created in InitializeComponent; the "lb"-prefixed labels hold the device
        /// values.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox gbxHorarioVerao;
        private System.Windows.Forms.Label lblFimHorarioVerao;
        private System.Windows.Forms.Label lblInicioHorarioVerao;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.GroupBox gbxCartao;
        private System.Windows.Forms.Label lblFormatoCartaoProx;
        private System.Windows.Forms.Label lblDigitosFixos;
        private System.Windows.Forms.Label lblFormatoCartaoBarras;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label lbcei;
        private System.Windows.Forms.Label lbendereco;
        private System.Windows.Forms.Label lbrazao;
        private System.Windows.Forms.Label lbcnpj;
        private System.Windows.Forms.Label lbfimverao;
        private System.Windows.Forms.Label lbiniverao;
        private System.Windows.Forms.Label lbprox;
        private System.Windows.Forms.Label lbbarras;
        private System.Windows.Forms.Label lbdig;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lbrelogio;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label lbimpressora;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label lblDescNumSerieRep;
        private System.Windows.Forms.Label lblDescStatusRep;
        private System.Windows.Forms.Label lblDescModeloBiometrico;
        private System.Windows.Forms.Label lblDescVersaoFW;
        private System.Windows.Forms.Label lblNumSerie;
        private System.Windows.Forms.Label lblStatusRep;
        private System.Windows.Forms.Label lblModeloBiometrico;
        private System.Windows.Forms.Label lblVersaoFW;
    }
}
