// Stand-in (substituto) for the maker's Utils library: Utils.Classes.Validacoes, CPF and CNPJ
// check digits (punctuation ignored; all-equal digits are invalid).
using System;
using System.Text;

namespace Utils.Classes
{
    public static class Validacoes
    {
        /// <summary>
        /// CPF válido: 11 dígitos, dígitos verificadores conferem (módulo 11).
        /// </summary>
        public static bool ValidarCPF(string cpf)
        {
            string d = SomenteDigitos(cpf);
            if (d.Length != 11 || TodosIguais(d))
                return false;

            int dv1 = DigitoVerificador(d.Substring(0, 9), new int[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 });
            int dv2 = DigitoVerificador(d.Substring(0, 9) + dv1, new int[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 });
            return d[9] - '0' == dv1 && d[10] - '0' == dv2;
        }

        /// <summary>
        /// CNPJ válido: 14 dígitos, dígitos verificadores conferem (módulo 11).
        /// </summary>
        public static bool ValidarCnpj(string cnpj)
        {
            string d = SomenteDigitos(cnpj);
            if (d.Length != 14 || TodosIguais(d))
                return false;

            int dv1 = DigitoVerificador(d.Substring(0, 12), new int[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
            int dv2 = DigitoVerificador(d.Substring(0, 12) + dv1, new int[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
            return d[12] - '0' == dv1 && d[13] - '0' == dv2;
        }

        // soma dos dígitos pelos pesos; resto < 2 -> 0, senão 11 - resto
        private static int DigitoVerificador(string digitos, int[] pesos)
        {
            int soma = 0;
            for (int i = 0; i < pesos.Length; i++)
                soma += (digitos[i] - '0') * pesos[i];
            int resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }

        private static string SomenteDigitos(string texto)
        {
            StringBuilder sb = new StringBuilder();
            if (texto != null)
            {
                foreach (char c in texto)
                {
                    if (c >= '0' && c <= '9')
                        sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private static bool TodosIguais(string digitos)
        {
            for (int i = 1; i < digitos.Length; i++)
            {
                if (digitos[i] != digitos[0])
                    return false;
            }
            return true;
        }
    }
}
