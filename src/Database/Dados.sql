-- RedeVendaPos: dados de exemplo do esquema POS (roda depois de RedeVendaPos.sql).
-- Ids fixos, para que as telas e os testes os usem; no fim, as identidades são reposicionadas.
-- Pessoas dos agentes (e os seus endereços, telefones e e-mails) usam ids a partir de 101, para
-- não colidir com pessoas que o seed de Configuracoes venha a ter.

--#region Cadastros básicos (SITUACAO 1 = ativo, 0 = inativo)

INSERT INTO POSAGENTETIPO (IDAGENTETIPO, NOME, SITUACAO) VALUES
    (1, 'OPERADOR', 1),
    (2, 'SUPERVISOR', 1),
    (3, 'PROMOTOR', 0);

INSERT INTO POSAGENTEVENDATIPO (IDAGENTEVENDATIPO, NOME, SITUACAO) VALUES
    (1, 'LOJA PROPRIA', 1),
    (2, 'FRANQUIA', 1),
    (3, 'CONVENIADA', 0);

INSERT INTO POSTRANSPORTADOR (IDTRANSPORTADOR, NOME, SITUACAO) VALUES
    (1, 'TRANSPORTES ALFA', 1),
    (2, 'BETA LOGISTICA', 1),
    (3, 'GAMA CARGAS', 0);

-- Regiões nos municípios 1 (SAO PAULO), 2 (CAMPINAS) e 3 (RIO DE JANEIRO).
INSERT INTO POSREGIAO (IDREGIAO, NOME, IDMUNICIPIO, SITUACAO) VALUES
    (1, 'CENTRO', 1, 1),
    (2, 'ZONA SUL', 1, 1),
    (3, 'CAMPINAS NORTE', 2, 1),
    (4, 'COPACABANA', 3, 0);

INSERT INTO POSLOCALTIPO (IDLOCALTIPO, NOME, SITUACAO) VALUES
    (1, 'TERMINAL', 1),
    (2, 'LOJA', 1),
    (3, 'QUIOSQUE', 0);

INSERT INTO POSLOCAL (IDLOCAL, NOME, IDLOCALTIPO, IDREGIAO, LAT, LNG, SITUACAO) VALUES
    (1, 'TERMINAL CENTRAL', 1, 1, -23.55052000, -46.63330800, 1),
    (2, 'LOJA PAULISTA', 2, 2, -23.56141400, -46.65588100, 1),
    (3, 'LOJA CAMPINAS', 2, 3, -22.90556000, -47.06083000, 1),
    (4, 'QUIOSQUE RIO', 3, 4, -22.97111000, -43.18222000, 0);

INSERT INTO POSDEPTIPO (IDDEPTIPO, NOME, SITUACAO) VALUES
    (1, 'CAIXA', 1),
    (2, 'TESOURARIA', 1),
    (3, 'ATENDIMENTO', 0);

INSERT INTO POSLOCALDEPTIPO (IDLOCAL, IDDEPTIPO) VALUES
    (1, 1),
    (1, 2),
    (2, 1),
    (3, 1);

INSERT INTO POSPRODUTO (IDPRODUTO, DESCRICAO, IDINTEGRACAO, SITUACAO) VALUES
    (1, 'BILHETE UNICO', 'BU001', 1),
    (2, 'VALE TRANSPORTE', 'VT001', 1),
    (3, 'CARTAO ESCOLAR', 'CE001', 0);

--#endregion

--#region Movimento: tipos, status (na ordem do fluxo), ações e as suas configurações

INSERT INTO POSMOVTIPO (IDMOVTIPO, DESCRICAO, SITUACAO) VALUES
    (1, 'MALOTE', 1),
    (2, 'BOLETO', 1),
    (3, 'SANGRIA', 1),
    (4, 'OUTROS', 0);

INSERT INTO POSMOVSTATUS (IDMOVSTATUS, DESCRICAO, SITUACAO) VALUES
    (1, 'ABERTO', 1),
    (2, 'EM TRANSITO', 1),
    (3, 'RECEBIDO', 1),
    (4, 'CANCELADO', 0);

INSERT INTO POSMOVACAO (IDMOVACAO, DESCRICAO, COMENTARIO, IDMOVTIPO, IDMOVSTATUSORG, IDMOVSTATUSDST, SITUACAO) VALUES
    (1, 'REGISTRAR MALOTE', 'Abre o malote no local de origem', 1, 1, 1, 1),
    (2, 'ENVIAR MALOTE', 'Entrega o malote ao agente de destino', 1, 1, 2, 1),
    (3, 'RECEBER MALOTE', 'Confirma o recebimento do malote', 1, 2, 3, 1),
    (4, 'REGISTRAR BOLETO', NULL, 2, 1, 1, 1),
    (5, 'ENVIAR BOLETO', NULL, 2, 1, 2, 1),
    (6, 'REGISTRAR SANGRIA', NULL, 3, 1, 1, 1),
    (7, 'RECOLHER SANGRIA', NULL, 3, 1, 3, 1),
    (8, 'CANCELAR MALOTE', NULL, 1, 1, 4, 0);

INSERT INTO POSMOVACAOCFG (IDMOVACAO, IDAGENTETIPOUSU, IDAGENTETIPOORG, IDAGENTETIPODST, IDLOCALTIPOORG, IDLOCALTIPODST, AGENTEORGEHUSU, AGENTEDSTEHUSU) VALUES
    (1, 1, NULL, NULL, 1, NULL, 1, 0),
    (2, 1, 1, 2, 1, 2, 1, 0),
    (3, 2, 1, 2, 1, 2, 0, 1),
    (5, 2, 2, 1, 2, 1, 1, 0),
    (7, 1, 1, 1, 2, NULL, 0, 1);

--#endregion

--#region Pessoas dos agentes (tabelas de Configuracoes) e agentes

-- 101-103 pessoas físicas (NATUREZA 1), 104-105 jurídicas (NATUREZA 2); empresa 1, registradas
-- pelo usuário 1.
INSERT INTO PESSOA (IDPESSOA, NOMEPESSOA, IDEMPRESA, IDUSUARIOREGISTRO, ORIGEMCADASTRO, NATUREZA) VALUES
    (101, 'JOAO DA SILVA', 1, 1, 1, 1),
    (102, 'MARIA OLIVEIRA', 1, 1, 1, 1),
    (103, 'PEDRO SANTOS', 1, 1, 1, 1),
    (104, 'ALFA COMERCIO LTDA', 1, 1, 1, 2),
    (105, 'BETA SERVICOS S.A.', 1, 1, 1, 2);

INSERT INTO PESSOAFISICA (IDPESSOA, DATANASCIMENTO, SEXO, NOMEMAE, NOMEPAI, RGNUMERO, RGUF, RGORGAO, CPF) VALUES
    (101, '1980-05-10', 'M', 'ANA DA SILVA', 'JOSE DA SILVA', '123456789', 'SP', '1', '52998224725'),
    (102, '1990-11-23', 'F', 'CLARA OLIVEIRA', NULL, '987654321', 'SP', '1', '11144477735'),
    (103, '1975-01-02', 'M', NULL, NULL, '112233445', 'RJ', '1', '39053344705');

INSERT INTO PESSOAJURIDICA (IDPESSOA, NOMEFANTASIA, CNPJ, IESTADUAL, IMUNICIPAL) VALUES
    (104, 'LOJA ALFA', '11222333000181', '110042490114', '12345678'),
    (105, 'BETA', '11444777000161', NULL, NULL);

-- Agentes (tabela base da visão POSAGENTE).
INSERT INTO POSAGENTE_CAD (IDAGENTE, IDAGENTETIPO, OBSERVACAO, SITUACAO, IDUSUARIO, IDPESSOA) VALUES
    (1, 1, 'OPERADOR DO TERMINAL CENTRAL', 1, 1, 101),
    (2, 2, 'SUPERVISORA DA ZONA SUL', 1, 2, 102),
    (3, 1, 'AGENTE DESLIGADO', 0, NULL, 103),
    (4, 1, 'LOJA PARCEIRA EM CAMPINAS', 1, NULL, 104),
    (5, 2, NULL, 1, NULL, 105);

-- No máximo um vínculo de venda por agente.
INSERT INTO POSAGENTEVENDA (IDAGENTE, IDAGENTEVENDATIPO, CODINTLOJA) VALUES
    (1, 1, 1001),
    (2, 2, 1002),
    (4, 2, 2001);

-- Endereços, telefones e e-mails da pessoa física 101 e da jurídica 104 (TIPO: domínios
-- TIPOENDERECO, TIPOTELEFONE, TIPOENDERECOELETRONICO); o telefone 101 é o do endereço 101.
INSERT INTO PESSOAENDERECO (IDPESSOAENDERECO, IDPESSOA, IDPAIS, UF, IDMUNICIPIO, LOGRADOURO, NUMERO, BAIRRO, COMPLEMENTO, CEP, SITUACAO, PRINCIPAL, TIPO) VALUES
    (101, 101, 1, 'SP', 1, 'RUA DAS FLORES', '100', 'CENTRO', 'APTO 12', '01001000', 1, 1, 1),
    (102, 104, 1, 'SP', 2, 'AVENIDA BRASIL', '2500', 'JARDIM CHAPADAO', NULL, '13070178', 1, 1, 2);

INSERT INTO PESSOATELEFONE (IDPESSOATELEFONE, IDPESSOA, IDPESSOAENDERECO, DDD, NUMERO, RAMAL, TIPO, SITUACAO, PRINCIPAL) VALUES
    (101, 101, 101, '11', '32123456', NULL, 1, 1, 1),
    (102, 101, NULL, '11', '987654321', NULL, 3, 1, 0),
    (103, 104, NULL, '19', '37451234', '20', 2, 1, 1);

INSERT INTO PESSOAENDERECOELETRONICO (IDPESSOAENDERECOELETRONICO, IDPESSOA, ENDERECO, TIPO, SITUACAO, PRINCIPAL) VALUES
    (101, 101, 'joao.silva@exemplo.com.br', 1, 1, 1),
    (102, 104, 'contato@lojaalfa.com.br', 1, 1, 1);

--#endregion

--#region Movimentos, boleto, sangria e histórico

-- 1: malote ML0001 (recebido); 2: boleto 00012345 (em trânsito); 3: sangria de 150.00 (recebida).
INSERT INTO POSMOV (IDMOV, IDMOVTIPO, IDMOVSTATUS, IDLOCAL, IDAGENTE, NUMMALOTE) VALUES
    (1, 1, 3, 2, 2, 'ML0001'),
    (2, 2, 2, 2, 2, NULL),
    (3, 3, 3, 3, 1, NULL);

INSERT INTO POSBOLETO (IDBOLETO, IDAGENTE, DATAEMISSAO, DATAVENCTO, VALOR, VALORCOMISSAO, NOSSONUMERO, NUMERODOC, IDINTEGRACAO, PAGO, VALORPAGO, DATAPAGTO, DATAHORA) VALUES
    (1, 2, '2024-03-10 14:05', '2024-03-20 00:00', 250.00, 12.50, '00012345', 'DOC-0001', 'INT-0001', 0, NULL, NULL, '2024-03-10 14:05');

INSERT INTO POSMOVBOLETO (IDMOV, IDBOLETO) VALUES
    (2, 1);

INSERT INTO POSSANGRIA (IDSANGRIA, DATA, VALOR) VALUES
    (1, '2024-03-11 16:30', 150.00);

INSERT INTO POSMOVSANGRIA (IDMOV, IDSANGRIA) VALUES
    (3, 1);

-- Por movimento, IDMOVHIST e IDMOVSTATUSDST crescem; o último do malote (3) tem NUMMALOTE.
INSERT INTO POSMOVHIST (IDMOVHIST, IDMOV, DATAHORA, IDAGENTE, IDMOVTIPO, IDMOVACAO, IDAGENTEORG, IDAGENTEDST, IDLOCALORG, IDLOCALDST, IDMOVSTATUSORG, IDMOVSTATUSDST, NUMMALOTE, ESTORNO, IDMOVHISTESTORNADO) VALUES
    (1, 1, '2024-03-01 08:00', 1, 1, 1, NULL, NULL, 1, NULL, 1, 1, NULL, 0, NULL),
    (2, 1, '2024-03-01 08:30', 1, 1, 2, 1, 2, 1, 2, 1, 2, 'ML0001', 0, NULL),
    (3, 1, '2024-03-01 10:00', 2, 1, 3, 1, 2, 1, 2, 2, 3, 'ML0001', 0, NULL),
    (4, 2, '2024-03-10 14:05', 2, 2, 4, NULL, NULL, 2, NULL, 1, 1, NULL, 0, NULL),
    (5, 2, '2024-03-10 15:00', 2, 2, 5, 2, 1, 2, 1, 1, 2, NULL, 0, NULL),
    (6, 3, '2024-03-11 16:30', 4, 3, 6, NULL, NULL, 3, NULL, 1, 1, NULL, 0, NULL),
    (7, 3, '2024-03-11 17:00', 1, 3, 7, 4, 1, 3, NULL, 1, 3, NULL, 0, NULL);

--#endregion

--#region Escalas

-- DIASEM 0 feriado, 1 domingo ... 7 sábado; horas 'HHMI'.
INSERT INTO POSESCALA (IDESCALA, DESCRICAO, IDAGENTETIPO, DIASEM, HORAINI, HORAFIM, SITUACAO) VALUES
    (1, 'ESCALA SEGUNDA MANHA', 1, 2, '0800', '1200', 1),
    (2, 'ESCALA SABADO', 1, 7, '0900', '1300', 1),
    (3, 'ESCALA FERIADO', 2, 0, '1000', '1400', 0);

-- Escala 1: agente 1 no local 1 (região pelo local) e agente 2 só na região 2; escala 2: agente 4
-- no local 3.
INSERT INTO POSESCALAAGENTE (IDESCALA, IDAGENTE, IDLOCAL, IDREGIAO, HORAINI, HORAFIM, SITUACAO) VALUES
    (1, 1, 1, NULL, '0800', '1200', 1),
    (1, 2, NULL, 2, '0900', '1200', 1),
    (2, 4, 3, NULL, '0900', '1300', 0);

--#endregion

--#region Identidades depois dos ids explícitos

SELECT setval(pg_get_serial_sequence('posagentetipo', 'idagentetipo'), (SELECT MAX(IDAGENTETIPO) FROM POSAGENTETIPO));
SELECT setval(pg_get_serial_sequence('posagentevendatipo', 'idagentevendatipo'), (SELECT MAX(IDAGENTEVENDATIPO) FROM POSAGENTEVENDATIPO));
SELECT setval(pg_get_serial_sequence('postransportador', 'idtransportador'), (SELECT MAX(IDTRANSPORTADOR) FROM POSTRANSPORTADOR));
SELECT setval(pg_get_serial_sequence('posregiao', 'idregiao'), (SELECT MAX(IDREGIAO) FROM POSREGIAO));
SELECT setval(pg_get_serial_sequence('poslocaltipo', 'idlocaltipo'), (SELECT MAX(IDLOCALTIPO) FROM POSLOCALTIPO));
SELECT setval(pg_get_serial_sequence('poslocal', 'idlocal'), (SELECT MAX(IDLOCAL) FROM POSLOCAL));
SELECT setval(pg_get_serial_sequence('posdeptipo', 'iddeptipo'), (SELECT MAX(IDDEPTIPO) FROM POSDEPTIPO));
SELECT setval(pg_get_serial_sequence('posproduto', 'idproduto'), (SELECT MAX(IDPRODUTO) FROM POSPRODUTO));
SELECT setval(pg_get_serial_sequence('posmovtipo', 'idmovtipo'), (SELECT MAX(IDMOVTIPO) FROM POSMOVTIPO));
SELECT setval(pg_get_serial_sequence('posmovstatus', 'idmovstatus'), (SELECT MAX(IDMOVSTATUS) FROM POSMOVSTATUS));
SELECT setval(pg_get_serial_sequence('posmovacao', 'idmovacao'), (SELECT MAX(IDMOVACAO) FROM POSMOVACAO));
SELECT setval(pg_get_serial_sequence('pessoa', 'idpessoa'), (SELECT MAX(IDPESSOA) FROM PESSOA));
SELECT setval(pg_get_serial_sequence('pessoaendereco', 'idpessoaendereco'), (SELECT MAX(IDPESSOAENDERECO) FROM PESSOAENDERECO));
SELECT setval(pg_get_serial_sequence('pessoatelefone', 'idpessoatelefone'), (SELECT MAX(IDPESSOATELEFONE) FROM PESSOATELEFONE));
SELECT setval(pg_get_serial_sequence('pessoaenderecoeletronico', 'idpessoaenderecoeletronico'), (SELECT MAX(IDPESSOAENDERECOELETRONICO) FROM PESSOAENDERECOELETRONICO));
SELECT setval(pg_get_serial_sequence('posagente_cad', 'idagente'), (SELECT MAX(IDAGENTE) FROM POSAGENTE_CAD));
SELECT setval(pg_get_serial_sequence('posmov', 'idmov'), (SELECT MAX(IDMOV) FROM POSMOV));
SELECT setval(pg_get_serial_sequence('posboleto', 'idboleto'), (SELECT MAX(IDBOLETO) FROM POSBOLETO));
SELECT setval(pg_get_serial_sequence('possangria', 'idsangria'), (SELECT MAX(IDSANGRIA) FROM POSSANGRIA));
SELECT setval(pg_get_serial_sequence('posmovhist', 'idmovhist'), (SELECT MAX(IDMOVHIST) FROM POSMOVHIST));
SELECT setval(pg_get_serial_sequence('posescala', 'idescala'), (SELECT MAX(IDESCALA) FROM POSESCALA));

--#endregion
