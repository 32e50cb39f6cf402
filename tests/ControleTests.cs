/*
 * xUnit tests that run Controle.EnviaComando and Controle.ValidaExistenciaGrupoTecnologia against
 * a MySQL database. They check what those calls write to log_comando_interno, log_comando and
 * cad_veiculo. Each test makes a fresh tracker code or group id, so rows left by earlier runs
 * cannot match, and no test deletes its rows. Linha and Executa open a connection per call and
 * bind only @codigo, which every query here uses.
 */
using System;
using System.IO;
using Kernel_Dalravex;
using Xunit;

namespace Kernel_Dalravex.Tests
{
    public class ControleTests
    {
        // Each test takes its own tracker code or group id, new on every run.
        static string Codigo(string prefixo) { return prefixo + DateTime.Now.Ticks; }

        /// <summary>
        /// Returns the first row's column values in select order, or null when the query finds no
        /// row; later rows are ignored.
        /// </summary>
        static object[] Linha(string sql, object codigo)
        {
            ConectaBancoMySql banco = new ConectaBancoMySql();
            Assert.True(banco.AbreConexaoMySql());
            try
            {
                banco.ComandoMySql.Parameters.AddWithValue("@codigo", codigo);
                using (var leitor = banco.selectDataReaderMySql(sql))
                {
                    if (!leitor.Read())
                        return null;
                    object[] valores = new object[leitor.FieldCount];
                    leitor.GetValues(valores);
                    return valores;
                }
            }
            finally { banco.FechaConexaoMySql(); }
        }

        /// <summary>
        /// Returns executaMySQL's result, which the last test shows is false when no row changes.
        /// </summary>
        static bool Executa(string sql, object codigo)
        {
            ConectaBancoMySql banco = new ConectaBancoMySql();
            Assert.True(banco.AbreConexaoMySql());
            banco.ComandoMySql.Parameters.AddWithValue("@codigo", codigo);
            bool sucesso = banco.executaMySQL(sql);
            banco.FechaConexaoMySql();
            return sucesso;
        }

        /// <summary>
        /// Columns are command id, requisition, user and status, in the order the expected arrays
        /// list them; the requisition starts with the tracker code and a semicolon.
        /// </summary>
        const string ComandoInterno = "select lcin_ccin_id, lcin_requisicao, lcin_cusu_id, lcin_tsta_id from log_comando_interno where lcin_requisicao like concat(@codigo, ';%')";
        const string ComandoTecnologia = "select lcom_ccom_id, lcom_tapl_id, lcom_dados from log_comando where lcom_cvei_id = @codigo";

        [Fact]
        public void Embmacro_tipo3_grava_comando_interno_e_atualiza_o_veiculo()
        {
            string rastreador = Codigo("emb");
            // The old update date and the seeded macro, latitude and packet values let the check
            // below show which columns changed.
            Executa(@"insert into cad_veiculo (cvei_id, cvei_cemp_id, cvei_data_atualizacao, cvei_descricao_macro, cvei_latitude, cvei_id_pacote)
                      values (@codigo, 1, '2000-01-01', 'anterior', 12.5, 7)", rastreador);

            Assert.True(Controle.EnviaComando(rastreador, "1", "", "01;02", "EMBMACRO", DateTime.Now, 3));

            // EMBMACRO with type 3 gives internal command 4, requisition "tracker;01;02", user 2
            // and status 0.
            Assert.Equal(new object[] { 4, rastreador + ";01;02", 2, 0 }, Linha(ComandoInterno, rastreador));
            object[] veiculo = Linha(@"select cvei_data_atualizacao > '2000-01-01', cvei_descricao_comando, cvei_descricao_servidor,
                                      cvei_descricao_macro, cvei_latitude, cvei_id_pacote from cad_veiculo where cvei_id = @codigo", rastreador);
            // The leading 1 shows the update date moved past 2000-01-01, and the last three values
            // show columns without a new value kept their seeded contents.
            Assert.Equal(new object[] { 1, "01;02", "servidor-teste", "anterior", 12.5m, 7 }, veiculo);
        }

        [Fact]
        public void Possat_tipo3_guarda_so_os_tres_primeiros_campos()
        {
            string rastreador = Codigo("pos");
            Assert.True(Controle.EnviaComando(rastreador, "1", "", "A;B;C;D", "POSSAT", DateTime.Now, 3));
            // With "A;B;C;D", POSSAT gives command 10 and drops the fourth field D.
            Assert.Equal(new object[] { 10, rastreador + ";A;B;C", 2, 0 }, Linha(ComandoInterno, rastreador));
        }

        [Fact]
        public void Embmacro_de_outro_tipo_vai_como_mensagem_livre()
        {
            string rastreador = Codigo("livre");
            Assert.True(Controle.EnviaComando(rastreador, "1", "texto livre", "01;02", "EMBMACRO", DateTime.Now, 0));
            Assert.Null(Linha(ComandoInterno, rastreador));
            // With type 0, EMBMACRO writes no internal row. It writes command "11024", application
            // "0" and the free text to log_comando.
            Assert.Equal(new object[] { "11024", "0", "texto livre" }, Linha(ComandoTecnologia, rastreador));
        }

        [Fact]
        public void Tipo3_de_outra_tecnologia_leva_descricao_binaria_e_tecnologia()
        {
            string rastreador = Codigo("tec");
            Assert.True(Controle.EnviaComando(rastreador, "1", "texto", "AABB", "TEC7", DateTime.Now, 3));
            // With type 3 and another technology, the technology name becomes the command and the
            // data string the application, while the message text "texto" is not stored.
            Assert.Equal(new object[] { "TEC7", "AABB", "" }, Linha(ComandoTecnologia, rastreador));
        }

        [Fact]
        public void Possat_com_menos_de_tres_campos_falha_e_registra_o_erro()
        {
            string rastreador = Codigo("erro");
            TextWriter saidaDeErro = Console.Error;
            StringWriter erros = new StringWriter();
            // Standard error is captured so the line from Grava.LogDecorrencias can be checked;
            // the finally block restores it even when the assertion throws.
            Console.SetError(erros);
            try
            {
                Assert.False(Controle.EnviaComando(rastreador, "1", "", "A;B", "POSSAT", DateTime.Now, 3));
            }
            finally { Console.SetError(saidaDeErro); }
            Assert.Null(Linha(ComandoInterno, rastreador));
            Assert.Contains("Grava Envio Comando tecnologia", erros.ToString());
        }

        [Fact]
        public void Tipo_sem_dados_do_comando_falha_sem_gravar()
        {
            string rastreador = Codigo("tipo1");
            Assert.False(Controle.EnviaComando(rastreador, "1", "texto", "AABB", "TEC7", DateTime.Now, 1));
            Assert.Null(Linha(ComandoTecnologia, rastreador));
        }

        [Fact]
        public void Valida_existencia_do_grupo_de_macro()
        {
            // Ticks % 1000000000 stays below 1,000,000,000, under int.MaxValue (2,147,483,647), so
            // the cast cannot overflow; the negated id is used as the group expected to be absent.
            int grupo = (int)(DateTime.Now.Ticks % 1000000000);
            Assert.True(Executa("insert into cad_grupo_macro (cgma_id) values (@codigo)", grupo));
            Assert.True(Controle.ValidaExistenciaGrupoTecnologia(grupo.ToString()));
            Assert.False(Controle.ValidaExistenciaGrupoTecnologia((-grupo).ToString()));
        }

        [Fact]
        public void ExecutaMySQL_diz_false_quando_nenhuma_linha_muda()
        {
            Assert.False(Executa("update cad_veiculo set cvei_cemp_id = 1 where cvei_id = @codigo", Codigo("nenhum")));
        }
    }
}
