-- Part B, the courier desktop client: the QUICKN database on SQL Server (T-SQL), with the plainest
-- rows a first run needs. The SQL Server stand-in loads it: --schema QUICKN=quickn.sql
CREATE TABLE [dbo].[N_VERSION] (f_gbn varchar(2), f_pgm nvarchar(50), f_version varchar(10))
CREATE TABLE [dbo].[N_BANK] (f_bankcd varchar(10) NOT NULL PRIMARY KEY, f_banknm nvarchar(50))
CREATE TABLE [dbo].[N_CODE] (f_gb varchar(3), f_code varchar(3), f_codenm nvarchar(50), f_delyn char(1))
CREATE TABLE [dbo].[N_COMPANY] (F_BRAN_CD varchar(5) NOT NULL PRIMARY KEY, F_BRAN_NM nvarchar(50), F_BRAN_FEEOPT varchar(2), F_BRAN_CALLGB varchar(2), F_BRAN_HPNO varchar(20), F_BRAN_TELNO varchar(20), F_CALLCENTER_CD varchar(5))
CREATE TABLE [dbo].[N_COMPANY_MANAGE] (F_BRAN_CD varchar(5) NOT NULL PRIMARY KEY, F_INTERNETRSV_TIME varchar(4), F_INTERNETEND_TIME varchar(4), F_INTERNETSTOP_TIME1 varchar(2))
CREATE TABLE [dbo].[N_COMPANY_FEE] (f_bran_cd varchar(5) NOT NULL PRIMARY KEY, f_SUBWAY_FEE int, f_AUTO_FEE int, f_DAMAS_FEE int, f_VAN_FEE int, f_STON_FEE int, f_LTON_FEE int, f_QUICK_FEE int, F_FOOD_FEE int, F_DEPART_FEE int, F_DAERI_FEE int, F_CYCLE_FEE int, F_PROV_FEE int, F_DOCU_FEE int, F_DAYDELV_FEE int, F_HANG_FEE int, F_FOREGIN_FEE int, F_MOVE_FEE int, F_FLOWER_FEE int)
CREATE TABLE [dbo].[N_COMPANY_BRANFEE] (f_bran_cd varchar(5) NOT NULL PRIMARY KEY, f_SUBWAY_FEE int, f_AUTO_FEE int, f_DAMAS_FEE int, f_VAN_FEE int, f_STON_FEE int, f_LTON_FEE int, f_QUICK_FEE int, F_FOOD_FEE int, F_DEPART_FEE int, F_DAERI_FEE int, F_CYCLE_FEE int, F_PROV_FEE int, F_DOCU_FEE int, F_DAYDELV_FEE int, F_HANG_FEE int, F_FOREGIN_FEE int, F_MOVE_FEE int, F_FLOWER_FEE int)
CREATE TABLE [dbo].[N_CUSTOMER] (
    F_SEQ int identity(1,1) primary key, F_BRAN_CD varchar(5), F_CUST_CD varchar(10), F_CUST_GB varchar(3), F_CUST_ID nvarchar(100),
    F_CUST_PWD nvarchar(50), F_CUST_COMPNM nvarchar(100), F_CUST_CLASS varchar(3), F_CUST_PRS nvarchar(50), F_CUST_DEPT nvarchar(50),
    F_CUST_TELNO varchar(20), F_CUST_HPNO varchar(20), F_CUST_EMAIL nvarchar(100), F_CUST_ADDRDONG varchar(10), F_CUST_ADDRDONGNM nvarchar(50),
    F_CUST_ADDRDONGNM1 nvarchar(50), F_CUST_POSTNO varchar(10), F_CUST_ADDR nvarchar(200), F_CUST_ADDR_DETAIL nvarchar(200), F_PAY_GBN varchar(3),
    F_INPUT_GBN varchar(3), F_CUST_BANKCD varchar(10), F_CUST_BANKCD1 varchar(10), F_CUST_DEPNO varchar(30), F_CUST_DEPNO1 varchar(30),
    F_CUST_DEPNO_NAME nvarchar(50), F_CUST_DEPNO_NAME1 nvarchar(50), F_CUST_BUNGI nvarchar(50), f_cust_amt int, F_LAT float, F_LNG float,
    F_CUST_AUTH varchar(2), F_CUST_CARGB varchar(3), F_CUST_B_GBN varchar(3), F_CUST_E_GBN varchar(3), F_DELYN char(1), F_GBN varchar(2))
CREATE TABLE [dbo].[N_CUSTOMER_DEPT] (F_ADMIN_SEQ int, F_SAWON_SEQ int)
CREATE TABLE [dbo].[N_CUSTOMER_CUST] (seq int identity(1,1) primary key, f_seq int, F_CUST_COMPNM nvarchar(100), F_CUST_PRS nvarchar(50), F_CUST_HPNO varchar(20),
    F_CUST_ADDRDONG varchar(10), F_CUST_ADDRDONGNM nvarchar(50), F_CUST_ADDR nvarchar(200), F_CUST_ADDR_DETAIL nvarchar(200), F_CUST_POSTNO varchar(10),
    F_CUST_TELNO varchar(20), F_CUST_DEPT nvarchar(50), F_CUST_EMAIL nvarchar(100), F_LAT float, F_LNG float, F_CUSTSEQ int)
CREATE TABLE [dbo].[N_SEQ] (f_bran_cd varchar(5) NOT NULL PRIMARY KEY, f_seq int)
CREATE TABLE [dbo].[N_ORDER] (
    f_seq int identity(1,1) primary key,
    F_BRAN_CALLCD nvarchar(200),
    F_BRAN_CD nvarchar(200),
    F_BRAN_CD1 nvarchar(200),
    F_BRAN_E_CD nvarchar(200),
    F_BRAN_S_CD nvarchar(200),
    F_CUSTOMER_SEQ nvarchar(200),
    F_CUSTOMER_SEQ1 nvarchar(200),
    F_CUSTOMER_SEQ2 nvarchar(200),
    F_CUST_ADDR nvarchar(200),
    F_CUST_ADDR1 nvarchar(200),
    F_CUST_ADDR1_DETAIL nvarchar(200),
    F_CUST_ADDR2 nvarchar(200),
    F_CUST_ADDR2_DETAIL nvarchar(200),
    F_CUST_ADDRDONG nvarchar(200),
    F_CUST_ADDRDONG1 nvarchar(200),
    F_CUST_ADDRDONG2 nvarchar(200),
    F_CUST_ADDRDONGNM nvarchar(200),
    F_CUST_ADDRDONGNM1 nvarchar(200),
    F_CUST_ADDRDONGNM2 nvarchar(200),
    F_CUST_ADDRDONGNM_O nvarchar(200),
    F_CUST_ADDRDONGNM_O1 nvarchar(200),
    F_CUST_ADDRDONGNM_O2 nvarchar(200),
    F_CUST_B_GBN nvarchar(200),
    F_CUST_COMPNM nvarchar(200),
    F_CUST_COMPNM1 nvarchar(200),
    F_CUST_COMPNM2 nvarchar(200),
    F_CUST_DEPT nvarchar(200),
    F_CUST_DEPT1 nvarchar(200),
    F_CUST_DEPT2 nvarchar(200),
    F_CUST_E_GBN nvarchar(200),
    F_CUST_HPNO nvarchar(200),
    F_CUST_HPNO1 nvarchar(200),
    F_CUST_HPNO2 nvarchar(200),
    F_CUST_MILEAGE int,
    F_CUST_POSTNO nvarchar(200),
    F_CUST_POSTNO1 nvarchar(200),
    F_CUST_POSTNO2 nvarchar(200),
    F_CUST_PRS nvarchar(200),
    F_CUST_PRS1 nvarchar(200),
    F_CUST_PRS2 nvarchar(200),
    F_CUST_TELNO nvarchar(200),
    F_CUST_TELNO1 nvarchar(200),
    F_CUST_TELNO2 nvarchar(200),
    F_CUST_YAKDO nvarchar(200),
    F_CUST_YAKDO1 nvarchar(200),
    F_CUST_YAKDO2 nvarchar(200),
    F_DAY_SEQ nvarchar(200),
    F_DISTANCE float,
    F_ETC1 nvarchar(200),
    F_ETC2 nvarchar(200),
    F_ETC3 nvarchar(200),
    F_ETC4 nvarchar(200),
    F_KISA_FEE int,
    F_KISA_GROUPCD nvarchar(200),
    F_KISA_NM nvarchar(200),
    F_KISA_SEQ nvarchar(200),
    F_KISA_PSEQ nvarchar(200),
    F_LAT float,
    F_LNG float,
    F_MYSQL_DELV nvarchar(200),
    F_ORDER_ADDFEE int,
    F_ORDER_BARCODE nvarchar(200),
    F_ORDER_BIGO nvarchar(200),
    F_ORDER_BUNGI1 nvarchar(200),
    F_ORDER_CARDFEE int,
    F_ORDER_DELV nvarchar(200),
    F_ORDER_DISFEE int,
    F_ORDER_DTE nvarchar(200),
    F_ORDER_FEE int,
    F_ORDER_FEETYPE nvarchar(200),
    F_ORDER_GBN nvarchar(200),
    F_ORDER_RATE int,
    F_ORDER_RSVCHK nvarchar(200),
    F_ORDER_RSVDTE nvarchar(200),
    F_ORDER_RSVMINUTE nvarchar(200),
    F_ORDER_RSVTIME nvarchar(200),
    F_ORDER_TFEE int,
    F_ORDER_TIME nvarchar(200),
    F_END_TIME nvarchar(200),
    F_ORDER_TONGB nvarchar(200),
    F_ORDER_TOTFEE int,
    F_RECV_SEQ nvarchar(200),
    F_STATUS nvarchar(200),
    F_SIGN nvarchar(200),
    g_lat float,
    g_lng float
)
CREATE TABLE [dbo].[N_KISA] (F_SEQ int NOT NULL PRIMARY KEY, f_kisa_nm nvarchar(50), f_kisa_hpno varchar(20))
CREATE TABLE [dbo].[N_BRAN_DTS] (f_bran_cd varchar(5), f_etc1 varchar(3), F_S_KM float, F_E_KM float, f_amt int, f_mile int)
CREATE TABLE [dbo].[N_CUSTOMER_FARE] (f_seq int, f_etc1 varchar(3), f_amt int)
CREATE TABLE [dbo].[n_fee] (f_bran_cd varchar(5), f_etc1 varchar(3), f_amt int)
CREATE TABLE [dbo].[N_DAYOFF] (f_ymd varchar(8) NOT NULL PRIMARY KEY)
CREATE TABLE [dbo].[n_kongi] (f_seq int identity(1,1) primary key, f_title nvarchar(200), f_bigo nvarchar(2000), f_regdte varchar(8), f_gbn char(1))
CREATE TABLE [dbo].[N_POST] (f_postno varchar(10), f_dongcd varchar(10), f_dongnm nvarchar(50), f_addr nvarchar(200), f_dongnm1 nvarchar(50), f_bran_cd varchar(5))
CREATE TABLE [dbo].[N_MILEOUT] (seq int identity(1,1) primary key, f_cust_seq int, f_amt int, f_bankcd nvarchar(50), f_depno varchar(30), f_depno_name nvarchar(50), f_regdte datetime)
GO
INSERT INTO N_VERSION VALUES ('5', N'CUSTOMER', '3.0')
INSERT INTO N_BANK VALUES ('004', N'국민은행')
INSERT INTO N_BANK VALUES ('088', N'신한은행')
INSERT INTO N_CODE VALUES ('017', '01', N'개인', 'N'), ('017', '02', N'법인', 'N')
INSERT INTO N_CODE VALUES ('022', '00', N'접수', 'N'), ('022', '01', N'대기', 'N'), ('022', '02', N'배차', 'N'), ('022', '16', N'완료', 'N'), ('022', '17', N'예약', 'N'), ('022', '18', N'취소', 'N')
INSERT INTO N_CODE VALUES ('023', '1', N'편도', 'N'), ('023', '2', N'왕복', 'N'), ('023', '3', N'경유', 'N')
INSERT INTO N_CODE VALUES ('024', '01', N'오토바이', 'N'), ('024', '02', N'다마스', 'N'), ('024', '03', N'라보', 'N'), ('024', '04', N'백화점', 'N')
INSERT INTO N_CODE VALUES ('025', '1', N'서류', 'N'), ('025', '2', N'소화물', 'N')
INSERT INTO N_CODE VALUES ('008', '1', N'선불', 'N'), ('008', '2', N'착불', 'N'), ('008', '3', N'신용', 'N'), ('008', '6', N'적립금', 'N')
INSERT INTO N_COMPANY VALUES ('00001', N'본점', '1', '1', '01012345678', '0212345678', '00001')
INSERT INTO N_COMPANY_MANAGE VALUES ('00001', '0800', '2000', '1')
INSERT INTO N_COMPANY_FEE VALUES ('00001', 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10)
INSERT INTO N_COMPANY_BRANFEE VALUES ('00001', 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10)
INSERT INTO N_SEQ VALUES ('00001', 1000)
INSERT INTO N_CUSTOMER (F_BRAN_CD, F_CUST_CD, F_CUST_GB, F_CUST_ID, F_CUST_PWD, F_CUST_COMPNM, F_CUST_CLASS, F_CUST_PRS, F_CUST_DEPT, F_CUST_TELNO, F_CUST_HPNO, F_CUST_EMAIL,
    F_CUST_ADDRDONG, F_CUST_ADDRDONGNM, F_CUST_POSTNO, F_CUST_ADDR, F_PAY_GBN, F_CUST_BANKCD, F_CUST_DEPNO, F_CUST_DEPNO_NAME, f_cust_amt, F_LAT, F_LNG, F_CUST_AUTH, F_CUST_CARGB, F_DELYN, F_GBN)
    VALUES ('00001', '1', '003', 'demo', '1234', N'예시물류', '01', N'홍길동', N'총무', '0212345678', '01011112222', 'demo@example.com',
    '1114010300', N'명동1가', '04524', N'서울 중구 명동1가 1', '1', '004', '123-456', N'홍길동', 50000, 37.5636, 126.9826, '01', '01', 'N', '4')
INSERT INTO N_CUSTOMER (F_BRAN_CD, F_CUST_CD, F_CUST_GB, F_CUST_ID, F_CUST_PWD, F_CUST_COMPNM, F_CUST_CLASS, F_CUST_PRS, F_CUST_DEPT, F_CUST_TELNO, F_CUST_HPNO, F_CUST_EMAIL,
    F_CUST_ADDRDONG, F_CUST_ADDRDONGNM, F_CUST_POSTNO, F_CUST_ADDR, F_PAY_GBN, F_CUST_BANKCD, f_cust_amt, F_LAT, F_LNG, F_CUST_AUTH, F_CUST_CARGB, F_DELYN, F_GBN)
    VALUES ('00001', '2', '003', 'staff', '1234', N'예시물류', '01', N'김직원', N'총무', '0212345679', '01033334444', 'staff@example.com',
    '1168010100', N'역삼동', '06236', N'서울 강남구 역삼동 2', '1', '004', 0, 37.5000, 127.0365, '02', '01', 'N', '4')
INSERT INTO N_CUSTOMER_DEPT VALUES (1, 2)
INSERT INTO N_CUSTOMER_CUST (f_seq, F_CUST_COMPNM, F_CUST_PRS, F_CUST_HPNO, F_CUST_ADDRDONG, F_CUST_ADDRDONGNM, F_CUST_ADDR, F_CUST_ADDR_DETAIL, F_CUST_POSTNO, F_CUST_TELNO, F_CUST_DEPT, F_CUST_EMAIL, F_CUSTSEQ)
    VALUES (3175167, N'예시백화점', N'안내데스크', '0222223333', '1114010300', N'명동1가', N'서울 중구 명동1가 5', N'1층', '04524', '0222223333', N'고객센터', '', 0)
INSERT INTO N_KISA VALUES (1, N'박기사', '01099998888')
INSERT INTO N_BRAN_DTS VALUES ('00001', '01', 0, 5, 8000, 80), ('00001', '01', 5, 10, 12000, 120), ('00001', '01', 10, 100, 20000, 200)
INSERT INTO N_BRAN_DTS VALUES ('00001', '02', 0, 5, 15000, 150), ('00001', '02', 5, 10, 20000, 200), ('00001', '02', 10, 100, 30000, 300)
INSERT INTO N_BRAN_DTS VALUES ('00001', '03', 0, 5, 20000, 200), ('00001', '03', 5, 10, 25000, 250), ('00001', '03', 10, 100, 40000, 400)
INSERT INTO n_kongi (f_title, f_bigo, f_regdte, f_gbn) VALUES (N'설 연휴 안내', N'연휴 기간에는 접수가 일찍 마감됩니다.', '20260101', 'G')
INSERT INTO N_POST VALUES ('04524', '1114010300', N'명동1가', N'서울 중구 명동1가', N'명동', '00001')
INSERT INTO N_POST VALUES ('06236', '1168010100', N'역삼동', N'서울 강남구 역삼동', N'역삼', '00001')
INSERT INTO N_POST VALUES ('03154', '1111011500', N'종로1가', N'서울 종로구 종로1가', N'종로', '00001')
GO
CREATE FUNCTION [dbo].[FN_BANKNM](@bankcd varchar(10)) RETURNS nvarchar(50) AS
BEGIN
    RETURN (SELECT f_banknm FROM N_BANK WITH(NOLOCK) WHERE f_bankcd = @bankcd)
END
GO
CREATE FUNCTION [dbo].[FN_CODENM](@gb varchar(3), @code varchar(3)) RETURNS nvarchar(50) AS
BEGIN
    RETURN (SELECT f_codenm FROM N_CODE WITH(NOLOCK) WHERE f_gb = @gb AND f_code = @code)
END
GO
CREATE FUNCTION [dbo].[FN_CONDTE](@ymd varchar(8)) RETURNS varchar(10) AS
BEGIN
    RETURN (SELECT substring(@ymd, 1, 4) + '-' + substring(@ymd, 5, 2) + '-' + substring(@ymd, 7, 2))
END
GO
CREATE FUNCTION [dbo].[FN_BRANNM](@bran varchar(5)) RETURNS nvarchar(50) AS
BEGIN
    RETURN (SELECT F_BRAN_NM FROM N_COMPANY WITH(NOLOCK) WHERE F_BRAN_CD = @bran)
END
GO
CREATE FUNCTION [dbo].[FN_HANDPH](@no varchar(20)) RETURNS varchar(20) AS
BEGIN
    RETURN (SELECT substring(@no, 1, 3) + '-' + substring(@no, 4, len(@no) - 7) + '-' + substring(@no, len(@no) - 3, 4))
END
GO
CREATE FUNCTION [dbo].[FN_MAXCUSTCD]() RETURNS varchar(10) AS
BEGIN
    RETURN (SELECT isnull(max(convert(int, F_CUST_CD)), 0) + 1 FROM N_CUSTOMER WITH(NOLOCK))
END
GO
CREATE FUNCTION [dbo].[FN_ADDRBRANCD](@dongcd varchar(10)) RETURNS varchar(5) AS
BEGIN
    RETURN (SELECT isnull(max(f_bran_cd), '00001') FROM N_POST WITH(NOLOCK) WHERE f_dongcd = @dongcd)
END
GO
CREATE FUNCTION [dbo].[FN_CALLCENTERCD](@bran varchar(5)) RETURNS varchar(5) AS
BEGIN
    RETURN (SELECT F_CALLCENTER_CD FROM N_COMPANY WITH(NOLOCK) WHERE F_BRAN_CD = @bran)
END
GO
CREATE FUNCTION [dbo].[FN_KISANM](@seq int) RETURNS nvarchar(50) AS
BEGIN
    RETURN (SELECT f_kisa_nm FROM N_KISA WITH(NOLOCK) WHERE F_SEQ = @seq)
END
GO
CREATE FUNCTION [dbo].[FN_ADMINSEQ](@seq int) RETURNS int AS
BEGIN
    RETURN (SELECT isnull(max(F_ADMIN_SEQ), @seq) FROM N_CUSTOMER_DEPT WITH(NOLOCK) WHERE F_SAWON_SEQ = @seq)
END
GO
CREATE PROCEDURE [dbo].[pr_bun] @bran varchar(5) AS
BEGIN
    UPDATE N_SEQ SET f_seq = f_seq + 1 WHERE f_bran_cd = @bran
    SELECT f_seq FROM N_SEQ WITH(NOLOCK) WHERE f_bran_cd = @bran
END
GO
