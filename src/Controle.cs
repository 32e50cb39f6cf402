/*
 * Records outgoing tracker commands as MySQL rows and checks whether a macro group exists. Each
 * call opens its own ConectaBancoMySql, adds parameters to its command, executes, and closes.
 * EnviaComando picks the table from the technology string and command type: EMBMACRO or POSSAT
 * with type 3 go to log_comando_interno with an internal command id from Comando, and every other
 * combination goes to log_comando. Errors are logged through Grava and turned into a false result
 * where no row was inserted. Nested classes hold data shapes and numeric codes for packets and
 * commands.
 */
using System;
using System.Collections.Generic;
using ClasseBiblioteca;

namespace Kernel_Dalravex
{
    public class Controle
    {
        /// <summary>
        /// User id written to lcin_cusu_id or lcom_cusu_id for every command row that EnviaComando
        /// inserts.
        /// </summary>
        private static int usuarioIntegracao = 2;
        /// <summary>
        /// Command id stored in lcom_ccom_id when pTipoComando is 0 or 2.
        /// </summary>
        private static int codigoComandoMensagemLivre = 11024;

        public static int codigoLeituraMensagemLivre = 1025;

        ///<summary>
        ///Realiza insert para enviar os comandos
        ///</summary>
        public static bool EnviaComando(string pcodigoRastreador, string pcodigoComando, string pdescricaoComando,
                                        string pdescricaoComandoBin, string pcomandoTecnologia, DateTime pdataComando,int pTipoComando)
        {
            bool sucessoInsert = false;
            ConectaBancoMySql conectaBanco = new ConectaBancoMySql();

            try
            {
                // If the connection cannot be opened, nothing is inserted and false is returned;
                // AbreConexaoMySql has already logged the error.
                if (conectaBanco.AbreConexaoMySql())
                {
                    // Starts the command with no parameters before either branch adds its own.
                    conectaBanco.ComandoMySql.Parameters.Clear();
                    // The technology string must equal an enum name exactly, so only EMBMACRO or
                    // POSSAT paired with type 3 take the internal-command path. Type 3 with any
                    // other technology falls through to the log_comando insert.
                    if ((pcomandoTecnologia == TipoComandos.EMBMACRO.ToString() || pcomandoTecnologia == TipoComandos.POSSAT.ToString()) && pTipoComando == 3)
                    {
                        int tipoComando = 0;
                        string descricaoComandoTcp = string.Empty;
                        if (pcomandoTecnologia == TipoComandos.EMBMACRO.ToString())
                        {
                            tipoComando = Comando.embarqueMacros;
                            // For EMBMACRO the whole binary description is kept, for example
                            // tracker "77" with "x;y" gives "77;x;y".
                            descricaoComandoTcp = pcodigoRastreador + ";" + pdescricaoComandoBin;
                        }
                        if (pcomandoTecnologia == TipoComandos.POSSAT.ToString())
                        {
                            tipoComando = Comando.intervaloPosicaoSAT;
                            // Needs at least three fields: tracker "77" with "a;b;c" gives
                            // "77;a;b;c", and any fields after the third are dropped. Fewer fields
                            // throw; the catch logs the error and false is returned.
                            string[] dados = pdescricaoComandoBin.Split(';');
                            descricaoComandoTcp = pcodigoRastreador + ";" + dados[0] + ";" + dados[1] + ";" + dados[2];
                        }
                       
                        // Status is fixed at 0, and the command id is the internal one chosen
                        // above (4 or 10).
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcin_tsta_id", 0);
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcin_ccin_id", tipoComando);
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcin_cusu_id", usuarioIntegracao);
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcin_data_ins", pdataComando);
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcin_requisicao", descricaoComandoTcp);

                        sucessoInsert = conectaBanco.executaMySQL(@" insert into log_comando_interno 
                                (lcin_tsta_id,lcin_ccin_id,lcin_cusu_id,lcin_data_ins,lcin_requisicao)
                                values
                                (@lcin_tsta_id,@lcin_ccin_id,@lcin_cusu_id,@lcin_data_ins,@lcin_requisicao)");
                        // Runs only after a row was inserted. Company code and server description
                        // are read from configuration on every call. If this update throws, the
                        // catch logs it, but the method still returns true because the insert
                        // already succeeded.
                        if (sucessoInsert)
                            //Atualiza a data para provocar a query do serviço de comunicação
                            Grava.AtualizaDadosDoVeiculo(Int32.Parse(System.Configuration.ConfigurationManager.AppSettings["EmpresaRastreamento"]), pcodigoRastreador, pdescricaoComandoBin, null, null, null,
                                    System.Configuration.ConfigurationManager.AppSettings["descricaoServidor"], null, -1, -1, -1, -1, -1, 0, 0,null, null);
                    }
                    else
                    {
                        // Columns shared by every log_comando row: the same date for insertion and
                        // status, sequence 0 and lcom_tmco_id 1.
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_cvei_id", pcodigoRastreador);
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_data_ins", pdataComando);
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_data_status", pdataComando);
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_sequencia", 0);
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_tmco_id", 1);
                        conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_cusu_id", usuarioIntegracao);

                        // Only types 0, 2 and 3 add lcom_ccom_id, lcom_dados and lcom_tapl_id.
                        // Types 0 and 2 send the free text in lcom_dados with the free-message
                        // command id and lcom_tapl_id "0".
                        if (pTipoComando == 0 || pTipoComando == 2)
                        {
                            conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_ccom_id", codigoComandoMensagemLivre);
                            conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_dados", pdescricaoComando);
                            conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_tapl_id", "0");
                        }
                        else if (pTipoComando == 3)
                        {
                            // Type 3 puts the binary description in lcom_tapl_id and the
                            // technology string in lcom_ccom_id, leaving lcom_dados empty.
                            conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_tapl_id", pdescricaoComandoBin);
                            conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_ccom_id", pcomandoTecnologia);
                            conectaBanco.ComandoMySql.Parameters.AddWithValue("@lcom_dados", "");
                        }

                        sucessoInsert = conectaBanco.executaMySQL(@" insert into log_comando 
                           (lcom_cvei_id,lcom_sequencia,lcom_tapl_id,lcom_ccom_id,lcom_data_ins,lcom_data_status,lcom_cusu_id,lcom_tmco_id, lcom_dados)
                           values
                           (@lcom_cvei_id, @lcom_sequencia, @lcom_tapl_id, @lcom_ccom_id, @lcom_data_ins, @lcom_data_status, @lcom_cusu_id, @lcom_tmco_id, @lcom_dados)");
                    }
                    // Closed here on the normal path; the catch closes it when an exception
                    // occurs.
                    conectaBanco.FechaConexaoMySql();
                }
            }
            catch (Exception ex)
            {
                conectaBanco.FechaConexaoMySql();
                // Logs under a fixed company code rather than the configured one. The result keeps
                // whatever value sucessoInsert had when the exception occurred.
                Grava.LogDecorrencias(true, 580314, "Grava Envio Comando tecnologia", "Ao realizar gravação", "Erro: " + ex.Message, "Informar equipe Integração.");
            }


            return sucessoInsert;
        }

        /// <summary>
        /// Verifica a existencia de um grupo de macros na base de dados, a partir disto indentifica a possibilidade de insert or update.
        /// </summary>
        /// <param name="idGrupoTecnologia">Identificador no grupo de moacros</param>
        /// <returns>A existencia do grupo</returns>
        public static bool ValidaExistenciaGrupoTecnologia(string idGrupoTecnologia)
        {
            ConectaBancoMySql conectaBanco = new ConectaBancoMySql();
            try
            {
                if (conectaBanco.AbreConexaoMySql())
                {
                    conectaBanco.ComandoMySql.Parameters.Clear();
                    conectaBanco.ComandoMySql.Parameters.AddWithValue("@cgma_id", idGrupoTecnologia);
                    MySql.Data.MySqlClient.MySqlDataReader msqlResult = conectaBanco.selectDataReaderMySql(@"SELECT mclient.cad_grupo_macro.cgma_id FROM mclient.cad_grupo_macro where mclient.cad_grupo_macro.cgma_id = @cgma_id");
                    // HasRows is read before the finally block closes the connection, so the
                    // result reflects the query. An id with no matching row gives false.
                    return msqlResult.HasRows;
                }
            }
            catch (Exception ex)
            {
                Grava.LogDecorrencias(true, 580314, "Valida existencia do grupo de macro", "Ao realizar busca", "Erro: " + ex.Message, "Informar equipe Integração.");
            }
            finally { conectaBanco.FechaConexaoMySql(); }

            // Reached when the connection fails to open or an exception has been logged.
            return false;
        }

        /// <summary>
        /// EnviaComando compares these names through ToString() with the technology string, so
        /// renaming a member changes which requests take the internal-command path.
        /// </summary>
        public enum TipoComandos
        {
            /// <summary>
            /// Comando para embarque de macro para tecnologia
            /// </summary>
            EMBMACRO,
            /// <summary>
            /// Comando operacional que envia mensagem de texto ou outros parametros de configuração
            /// </summary>
            POSSAT
            
        }

        /// <summary>
        /// Holds one event's name, description and status; the constructor copies its three
        /// arguments unchanged.
        /// </summary>
        public class Eventos
        {
            public string nomeEvento;
            public string descricaoEvento;
            public bool statusEvento;

            public Eventos(string pnomeEvento, string descricaoEvento, bool pstatusEvento)
            {
                this.nomeEvento = pnomeEvento;
                this.descricaoEvento = descricaoEvento;
                this.statusEvento = pstatusEvento;
            }
        }

        public class dadosRecebido
        {
            public int idPacote;
            public int tipoPacote;
            public string numeroRastreador;
            public DateTime dataPosicao;
            public DateTime dataCriacao;
            public DateTime dataSistema;
            public bool posicaoMemoria;
            public bool posicaoSatelite;
            public bool posicaoValida;
            public bool statusBloqueio;
            public decimal valorLatitude;
            public decimal valorLongitude;
            public bool statusIgnicao;
            public decimal valorVelocidade;
            public int numeroMacro;
            public string descricaoMacro;
            public string descricaoMsgLivre;
            public int codigoEvento;
            public string descricaoDoEvento;
            /// <summary>
            /// Starts as an empty list, so events can be added to a new instance without a null
            /// check.
            /// </summary>
            public List<Controle.Eventos> listaEventos = new List<Controle.Eventos>();

        }

        public class CadastroGrupoMacro
        {
            public int codigoGrupo;
            public string nomeGrupo;
            public DateTime dataInclusao;

        }

        public class CadastroMacros
        {
            public int codigoGrupo;
            public int codigoMacro;
            public string nomeMacro;
            public string mascaraMacro;
        }

        public class GrupoMacroVeiculo
        {
            public string codigoRstreador;
            public int codigoGrupo;
            public DateTime dataInclusao;
            public GrupoMacroVeiculo()
            {
            }
        }

        /// <summary>
        /// These are const ints, so they can serve as switch case labels and their values are
        /// copied into calling code at compile time.
        /// </summary>
        public static class TipoPacote
        {
            /// <summary>
            /// pacote para quando e uma posicao, nao tem um tipo especifico
            /// </summary>
            public const int Posicao = 0;
            /// <summary>
            /// Pacote para quando e uma mensagem.
            /// </summary>
            public const int MsgLivre = 2003;
            /// <summary>
            /// Pacote para quando o rastreador esta acionando as macros.
            /// </summary>
            public const int Macros = 2002;
            /// <summary>
            /// Pacote de mudança de estado de regrado do rastreador.
            /// </summary>
            public const int RegraDeSeguranca = 3000;
            /// <summary>
            /// Pacote de mudança de estado de regrado do rastreador.
            /// </summary>
            public const int Monitoracao = 50000;
        }
        /// <summary>
        /// Values written to lcin_ccin_id by EnviaComando: embarqueMacros for EMBMACRO and
        /// intervaloPosicaoSAT for POSSAT.
        /// </summary>
        public static class Comando
        {
            /// <summary>
            /// Id do comando para identificar o intervalo das posições de um rastreador via SAt, necessário para identificar o tipo do comando.
            /// </summary>
            public const int intervaloPosicaoSAT = 10;
            /// <summary>
            /// Id do comando para embarque de macros para a tecnologia.
            /// </summary>
            public const int embarqueMacros = 4;
        }
    }
}
