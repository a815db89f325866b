-- Tables and routines in the forms of the project's own SQL, for the stand-in's tests.
CREATE TABLE [dbo].[N_BANK] (f_bankcd varchar(10) NOT NULL PRIMARY KEY, f_banknm nvarchar(50))
CREATE TABLE [dbo].[N_CODE] (f_gb varchar(3), f_code varchar(3), f_codenm nvarchar(50), f_delyn char(1))
CREATE TABLE [dbo].[N_SEQ] (f_bran_cd varchar(5) PRIMARY KEY, f_seq int)
CREATE TABLE [dbo].[N_CUSTOMER] (F_SEQ int identity(1,1) primary key, F_CUST_COMPNM nvarchar(100), F_CUST_PRS nvarchar(50), f_cust_amt decimal(18,0), F_REGDTE datetime, F_DELYN bit)
CREATE TABLE [dbo].[SYS_PRODUCT_CATEGORY] (PC_ID varchar(10), PC_NAME nvarchar(50))
GO
INSERT INTO N_BANK VALUES ('001', N'국민은행')
INSERT INTO N_BANK VALUES ('002', N'신한은행')
INSERT INTO N_CODE VALUES ('008', '1', N'현금', 'N')
INSERT INTO N_CODE VALUES ('008', '2', N'카드', 'N')
INSERT INTO N_SEQ VALUES ('00001', 100)
INSERT INTO N_CUSTOMER (F_CUST_COMPNM, F_CUST_PRS, f_cust_amt, F_REGDTE, F_DELYN) VALUES (N'예시물류', N'홍길동', 5000, '2026-01-02 03:04:05', 0)
INSERT INTO N_CUSTOMER (F_CUST_COMPNM, F_CUST_PRS, f_cust_amt, F_REGDTE, F_DELYN) VALUES (N'한빛상사', N'김철수', 1234567, '2026-02-03 04:05:06', 1)
INSERT INTO SYS_PRODUCT_CATEGORY VALUES ('P1', N'세탁기'), ('P2', N'냉장고')
GO
CREATE FUNCTION [dbo].[FN_BANKNM](@bankcd varchar(10)) RETURNS nvarchar(50) AS
BEGIN
    RETURN (SELECT f_banknm FROM N_BANK WITH(NOLOCK) WHERE f_bankcd = @bankcd)
END
GO
CREATE PROCEDURE [dbo].[pr_bun] @bran varchar(5) AS
BEGIN
    UPDATE N_SEQ SET f_seq = f_seq + 1 WHERE f_bran_cd = @bran
    SELECT f_seq FROM N_SEQ WITH(NOLOCK) WHERE f_bran_cd = @bran
END
GO
