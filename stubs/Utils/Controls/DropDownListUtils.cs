// Stand-in (substituto) for the maker's Utils library: Utils.Controls.DropDownListUtils, a DropDownList
// (lista de seleção) that names the column it edits (NomeCampo), whether it is required (Obrigatorio)
// and the name shown in the validation message (Descricao). Utilitarios.ValidaPreenchimento and
// PreparaInclusao/PreparaAlteracao/PreparaVisualizacao walk the page for these controls.
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Utils.Controls
{
    [ToolboxData("<{0}:DropDownListUtils runat=\"server\"></{0}:DropDownListUtils>")]
    public class DropDownListUtils : DropDownList
    {
        /// <summary>
        /// Coluna da linha (DataRow) que o controle preenche / de onde é preenchido.
        /// </summary>
        [DefaultValue("")]
        public string NomeCampo
        {
            get { return (string)ViewState["NomeCampo"] ?? string.Empty; }
            set { ViewState["NomeCampo"] = value; }
        }

        /// <summary>
        /// Campo de preenchimento obrigatório.
        /// </summary>
        [DefaultValue(false)]
        public bool Obrigatorio
        {
            get { object o = ViewState["Obrigatorio"]; return o != null && (bool)o; }
            set { ViewState["Obrigatorio"] = value; }
        }

        /// <summary>
        /// Nome do campo mostrado na mensagem de validação.
        /// </summary>
        [DefaultValue("")]
        public string Descricao
        {
            get { return (string)ViewState["Descricao"] ?? string.Empty; }
            set { ViewState["Descricao"] = value; }
        }

        /// <summary>
        /// O DropDownList do Mono, desabilitado, não escreve o atributo disabled: escreve-o aqui.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!IsEnabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            base.AddAttributesToRender(writer);
        }
    }
}
