-- The database that Kernel_Dalravex queues its commands in, and the user of its connection string.
CREATE DATABASE IF NOT EXISTS mclient;
USE mclient;

CREATE TABLE IF NOT EXISTS log_comando_interno (
  lcin_id INT AUTO_INCREMENT PRIMARY KEY,
  lcin_tsta_id INT NOT NULL,
  lcin_ccin_id INT NOT NULL,
  lcin_cusu_id INT NOT NULL,
  lcin_data_ins DATETIME NOT NULL,
  lcin_requisicao VARCHAR(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS log_comando (
  lcom_id INT AUTO_INCREMENT PRIMARY KEY,
  lcom_cvei_id VARCHAR(50) NOT NULL,
  lcom_sequencia INT NOT NULL,
  lcom_tapl_id VARCHAR(255) NOT NULL,
  lcom_ccom_id VARCHAR(50) NOT NULL,
  lcom_data_ins DATETIME NOT NULL,
  lcom_data_status DATETIME NOT NULL,
  lcom_cusu_id INT NOT NULL,
  lcom_tmco_id INT NOT NULL,
  lcom_dados TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS cad_grupo_macro (
  cgma_id INT PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS cad_veiculo (
  cvei_id VARCHAR(50) PRIMARY KEY,
  cvei_cemp_id INT NOT NULL,
  cvei_data_atualizacao DATETIME NULL,
  cvei_descricao_comando VARCHAR(255) NULL,
  cvei_data_posicao DATETIME NULL,
  cvei_data_criacao DATETIME NULL,
  cvei_data_sistema DATETIME NULL,
  cvei_descricao_servidor VARCHAR(100) NULL,
  cvei_descricao_macro VARCHAR(255) NULL,
  cvei_latitude DECIMAL(10,6) NULL,
  cvei_longitude DECIMAL(10,6) NULL,
  cvei_velocidade DECIMAL(6,2) NULL,
  cvei_numero_macro INT NULL,
  cvei_codigo_evento INT NULL,
  cvei_id_pacote INT NULL,
  cvei_tipo_pacote INT NULL,
  cvei_msg_livre VARCHAR(255) NULL,
  cvei_descricao_evento VARCHAR(255) NULL
);

CREATE USER IF NOT EXISTS 'dalravex'@'localhost' IDENTIFIED BY 'dalravex';
GRANT ALL PRIVILEGES ON mclient.* TO 'dalravex'@'localhost';
