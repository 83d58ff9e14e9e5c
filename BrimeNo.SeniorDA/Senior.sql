-- Tabela de configuração da interface Senior (uma linha), lida e gravada por SeniorDA.
CREATE TABLE IF NOT EXISTS Senior (
    InterfaceHabilitada BOOLEAN NULL,
    Porta INT NULL,
    IP VARCHAR(20) NULL,
    DriverID INT NULL,
    CaminhoCer VARCHAR(255) NULL,
    EnvioAutomatico BOOLEAN NULL,
    GerarLogs BOOLEAN NULL
);
