// Stand-in (substituto) for DevExpress.Web.ASPxGridView: DataBind() copies the rows of its
// DataSource (DataTable or DataView; deleted rows left out) for the current request and renders them
// as a plain table, header = the column names, first cell of each row a checkbox
// `name="<UniqueID>$sel" value="<KeyFieldName value>"`. The selection is the set of keys posted in
// that field, so it survives a DataBind() in Page_Load of the postback and refers to rows by key.
// No view state for data (the callers bind on every request), no paging, sorting or callbacks.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public class ASPxGridView : WebControl
    {
        // Colunas e valores das linhas ligadas nesta requisição
        private List<string> colunas = new List<string>();
        private List<object[]> linhas = new List<object[]>();
        private bool ligado;
        private WebDataSelection selecao;

        public string KeyFieldName { get; set; }

        /// <summary>DataTable ou DataView.</summary>
        public object DataSource { get; set; }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Table; }
        }

        /// <summary>Nome dos checkboxes de seleção.</summary>
        private string NomeCampoSelecao
        {
            get { return UniqueID + "$sel"; }
        }

        public int VisibleRowCount
        {
            get { return linhas.Count; }
        }

        public WebDataSelection Selection
        {
            get
            {
                if (selecao == null)
                    selecao = new WebDataSelection(this);
                return selecao;
            }
        }

        public override void DataBind()
        {
            base.DataBind();

            colunas.Clear();
            linhas.Clear();
            ligado = true;

            DataTable tabela = null;
            List<DataRow> registros = new List<DataRow>();
            if (DataSource is DataView)
            {
                DataView dv = (DataView)DataSource;
                tabela = dv.Table;
                foreach (DataRowView drv in dv)
                    registros.Add(drv.Row);
            }
            else if (DataSource is DataTable)
            {
                tabela = (DataTable)DataSource;
                foreach (DataRow dr in tabela.Rows)
                    registros.Add(dr);
            }
            else if (DataSource != null)
            {
                throw new NotSupportedException("ASPxGridView (stand-in): DataSource deve ser DataTable ou DataView.");
            }

            if (tabela == null)
                return;

            foreach (DataColumn col in tabela.Columns)
                colunas.Add(col.ColumnName);

            foreach (DataRow dr in registros)
            {
                // Linhas excluídas não aparecem nem contam
                if (dr.RowState == DataRowState.Deleted || dr.RowState == DataRowState.Detached)
                    continue;
                linhas.Add(dr.ItemArray);
            }
        }

        public object GetRowValues(int visibleIndex, string fieldName)
        {
            int col = IndiceColuna(fieldName);
            if (visibleIndex < 0 || visibleIndex >= linhas.Count || col < 0)
                return null;
            return linhas[visibleIndex][col];
        }

        #region Chaves

        private int IndiceColuna(string nome)
        {
            if (string.IsNullOrEmpty(nome))
                return -1;
            for (int i = 0; i < colunas.Count; i++)
            {
                if (string.Equals(colunas[i], nome, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        /// <summary>Chave da linha como texto (cultura invariante; sem zeros à direita em decimal);
        /// sem KeyFieldName, o índice da linha.</summary>
        private string Chave(int visibleIndex)
        {
            int col = IndiceColuna(KeyFieldName);
            if (col < 0)
                return visibleIndex.ToString(CultureInfo.InvariantCulture);
            object valor = linhas[visibleIndex][col];
            if (valor == null || valor == DBNull.Value)
                return "";
            if (valor is decimal)
                return ((decimal)valor).ToString("G29", CultureInfo.InvariantCulture);
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        /// <summary>Chaves postadas nos checkboxes (vazio fora de postback).</summary>
        private HashSet<string> ChavesPostadas()
        {
            HashSet<string> chaves = new HashSet<string>();
            if (Page == null || !Page.IsPostBack || Context == null)
                return chaves;
            string[] valores = Context.Request.Form.GetValues(NomeCampoSelecao);
            if (valores != null)
            {
                foreach (string v in valores)
                    chaves.Add(v);
            }
            return chaves;
        }

        #endregion

        protected override void RenderContents(HtmlTextWriter writer)
        {
            HashSet<string> selecionadas = ChavesPostadas();

            // Cabeçalho: os nomes das colunas da fonte
            writer.Write("<tr><th></th>");
            foreach (string col in colunas)
                writer.Write("<th>" + HttpUtility.HtmlEncode(col) + "</th>");
            writer.Write("</tr>");

            for (int i = 0; i < linhas.Count; i++)
            {
                string chave = Chave(i);
                writer.Write("<tr><td><input type=\"checkbox\" name=\"" + HttpUtility.HtmlAttributeEncode(NomeCampoSelecao)
                    + "\" value=\"" + HttpUtility.HtmlAttributeEncode(chave) + "\""
                    + (selecionadas.Contains(chave) ? " checked=\"checked\"" : "") + " /></td>");
                foreach (object valor in linhas[i])
                    writer.Write("<td>" + HttpUtility.HtmlEncode(valor == null || valor == DBNull.Value ? "" : Convert.ToString(valor)) + "</td>");
                writer.Write("</tr>");
            }
        }

        /// <summary>Seleção da grade: as linhas cujas chaves vieram marcadas no postback.</summary>
        public class WebDataSelection
        {
            private readonly ASPxGridView grade;

            internal WebDataSelection(ASPxGridView grade)
            {
                this.grade = grade;
            }

            /// <summary>Linhas ligadas marcadas; antes de um DataBind, as chaves postadas.</summary>
            public int Count
            {
                get
                {
                    HashSet<string> chaves = grade.ChavesPostadas();
                    if (!grade.ligado)
                        return chaves.Count;
                    int total = 0;
                    for (int i = 0; i < grade.linhas.Count; i++)
                    {
                        if (chaves.Contains(grade.Chave(i)))
                            total++;
                    }
                    return total;
                }
            }

            public bool IsRowSelected(int visibleIndex)
            {
                if (visibleIndex < 0 || visibleIndex >= grade.linhas.Count)
                    return false;
                return grade.ChavesPostadas().Contains(grade.Chave(visibleIndex));
            }
        }
    }
}
