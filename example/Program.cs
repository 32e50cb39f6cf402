/*
 * Seeds tracker EX100 of company 1 and macro group 500, sends one command down each route of
 * Controle.EnviaComando, checks groups 500 and 501, then prints the internal and technology
 * command log rows for that tracker. Executa is the one database helper. It binds the same two
 * parameters to every statement, so any SQL text here can use @rastreador and @grupo. It reads
 * rows or runs a write depending on how the text begins.
 */
using System;
using Kernel_Dalravex;

namespace Example
{
    /// <summary>
    /// Queues one command of each route for a tracker, checks two macro groups and prints what was queued.
    /// </summary>
    class Program
    {
        static void Executa(string sql)
        {
            // Each ConectaBancoMySql is good for one open/close cycle.
            ConectaBancoMySql conectaBanco = new ConectaBancoMySql();
            conectaBanco.AbreConexaoMySql();
            conectaBanco.ComandoMySql.Parameters.AddWithValue("@rastreador", "EX100");
            conectaBanco.ComandoMySql.Parameters.AddWithValue("@grupo", 500);
            // StartsWith is case-sensitive, so a query written as "SELECT" would go to
            // executaMySQL instead of the reader; the else pairs with this if, since the using and
            // while each hold a single statement.
            if (sql.StartsWith("select"))
                using (var leitor = conectaBanco.selectDataReaderMySql(sql))
                    while (leitor.Read())
                        Console.WriteLine(leitor.GetString(0));
            else
                conectaBanco.executaMySQL(sql);
            conectaBanco.FechaConexaoMySql();
        }

        static void Main()
        {
            // MySQL REPLACE deletes any existing row with the same key and inserts a new one, so
            // reruns succeed but reset the row's other columns to their defaults.
            Executa("replace into cad_veiculo (cvei_id, cvei_cemp_id) values (@rastreador, 1)");
            // INSERT IGNORE skips the row when group 500 already exists, so the seed can run
            // repeatedly.
            Executa("insert ignore into cad_grupo_macro (cgma_id) values (@grupo)");

            Console.WriteLine("EMBMACRO: " + Controle.EnviaComando("EX100", "1", "", "01;02", "EMBMACRO", DateTime.Now, 3));
            Console.WriteLine("POSSAT: " + Controle.EnviaComando("EX100", "1", "", "60;120;1;9", "POSSAT", DateTime.Now, 3));
            Console.WriteLine("Mensagem livre: " + Controle.EnviaComando("EX100", "1", "Bom dia", "", "", DateTime.Now, 0));
            Console.WriteLine("Outra tecnologia: " + Controle.EnviaComando("EX100", "1", "", "A1B2", "TEC7", DateTime.Now, 3));
            Console.WriteLine("Grupo 500: " + Controle.ValidaExistenciaGrupoTecnologia("500"));
            Console.WriteLine("Grupo 501: " + Controle.ValidaExistenciaGrupoTecnologia("501"));

            // The LIKE pattern matches requisitions that begin with the tracker code and a
            // semicolon, such as "EX100;01;02".
            Executa("select concat_ws(' | ', lcin_id, lcin_ccin_id, lcin_requisicao, lcin_data_ins) from log_comando_interno where lcin_requisicao like concat(@rastreador, ';%')");
            Executa("select concat_ws(' | ', lcom_id, lcom_ccom_id, lcom_tapl_id, lcom_dados, lcom_data_ins) from log_comando where lcom_cvei_id = @rastreador");
        }
    }
}
