/*
 * Provides two static helpers. One writes an error line to standard error. The other builds an
 * UPDATE of cad_veiculo for one tracker and company from only the values the caller supplied. The
 * update pairs a fixed list of column names with the arguments by position, so column i receives
 * value i. Each kept column becomes a named parameter, and cvei_data_atualizacao is set to now()
 * in every update.
 */
using System;
using Kernel_Dalravex;

namespace ClasseBiblioteca
{
    /// <summary>
    /// Logs the library's errors and refreshes the vehicle row that the communication service reads.
    /// </summary>
    public class Grava
    {
        ///<summary>
        ///Escreve uma linha com a data e a ocorrência na saída de erro do programa que usa a biblioteca.
        ///</summary>
        public static void LogDecorrencias(bool erro, int codigoEmpresa, string local, string descricao, string mensagem, string responsavel)
        {
            // Fields are joined with " | ", starting with the local time in 24-hour form; erro
            // prints as True or False, and a null string prints as an empty field.
            Console.Error.WriteLine(string.Join(" | ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), erro, codigoEmpresa, local, descricao, mensagem, responsavel));
        }

        ///<summary>
        ///Atualiza a data do veículo e grava cada valor informado; null, -1 ou 0 mantém a coluna como está.
        ///</summary>
        public static void AtualizaDadosDoVeiculo(int codigoEmpresa, string numeroRastreador, string descricaoComando,
                                                  DateTime? dataPosicao, DateTime? dataCriacao, DateTime? dataSistema, string descricaoServidor,
                                                  string descricaoMacro, decimal valorLatitude, decimal valorLongitude, decimal valorVelocidade,
                                                  int numeroMacro, int codigoEvento, int idPacote, int tipoPacote,
                                                  string descricaoMsgLivre, string descricaoDoEvento)
        {
            // This array and valores must keep the same length and order, because the loop reads
            // both by the same index; a new column needs an entry at the same position in each.
            string[] colunas = { "cvei_descricao_comando", "cvei_data_posicao", "cvei_data_criacao", "cvei_data_sistema", "cvei_descricao_servidor",
                                 "cvei_descricao_macro", "cvei_latitude", "cvei_longitude", "cvei_velocidade", "cvei_numero_macro",
                                 "cvei_codigo_evento", "cvei_id_pacote", "cvei_tipo_pacote", "cvei_msg_livre", "cvei_descricao_evento" };
            object[] valores = { descricaoComando, dataPosicao, dataCriacao, dataSistema, descricaoServidor,
                                 descricaoMacro, valorLatitude, valorLongitude, valorVelocidade, numeroMacro,
                                 codigoEvento, idPacote, tipoPacote, descricaoMsgLivre, descricaoDoEvento };
            ConectaBancoMySql conectaBanco = new ConectaBancoMySql();
            try
            {
                // When the connection does not open, nothing is written and no error is raised,
                // but the finally block still calls FechaConexaoMySql.
                if (conectaBanco.AbreConexaoMySql())
                {
                    // Clearing first leaves only the parameters added below on the command.
                    conectaBanco.ComandoMySql.Parameters.Clear();
                    // Starting from this assignment means the SET list is never empty, even when
                    // every argument is skipped.
                    string atualizacao = "cvei_data_atualizacao = now()";
                    for (int i = 0; i < colunas.Length; i++)
                    {
                        // Example: valorVelocidade 0m and codigoEvento -1 are both skipped,
                        // numeroMacro 5 is kept. A null DateTime? boxes to null and is skipped. An
                        // empty string is not null, so it is written. A real speed or coordinate
                        // of 0 therefore leaves the previous value in place.
                        if (valores[i] == null || ((valores[i] is int || valores[i] is decimal) && Convert.ToDecimal(valores[i]) is -1m or 0m))
                            continue;
                        // Only names from the colunas array enter the SQL text; every value goes
                        // in through a parameter with the same name.
                        atualizacao += ", " + colunas[i] + " = @" + colunas[i];
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@" + colunas[i], valores[i]);
                    }
                    // The WHERE clause needs both tracker and company to match, so a tracker under
                    // another company is not touched.
                    conectaBanco.ComandoMySql.Parameters.AddWithValue("@cvei_id", numeroRastreador);
                    conectaBanco.ComandoMySql.Parameters.AddWithValue("@cvei_cemp_id", codigoEmpresa);
                    conectaBanco.executaMySQL("update cad_veiculo set " + atualizacao + " where cvei_id = @cvei_id and cvei_cemp_id = @cvei_cemp_id");
                }
            }
            finally { conectaBanco.FechaConexaoMySql(); }
        }
    }
}
