-- Stand-in for Subiekt GT's SQL Server database, on MariaDB: the tables that SGT_Eksport_Kh's SQL
-- reads and those that the InsERT stand-in reads, with a small sample company. Load it as root:
--   mysql < stubs/baza.sql
-- It creates the database sgt_przyklad and the mixed-mode login sgt that App.config names.
SET NAMES utf8mb4;
CREATE DATABASE IF NOT EXISTS sgt_przyklad CHARACTER SET utf8mb4 COLLATE utf8mb4_polish_ci;
CREATE USER IF NOT EXISTS 'sgt'@'localhost' IDENTIFIED BY 'sgt_haslo';
GRANT ALL PRIVILEGES ON `sgt\_%`.* TO 'sgt'@'localhost';
USE sgt_przyklad;

DROP TABLE IF EXISTS sl_Rabat, sl_CechaKh, sl_GrupaKh, sl_CrmBranza, sl_Wojewodztwo, sl_Panstwo, kh_Pracownik,
  tel__Ewid, rb__RachBankowy, adr__Ewid, kh__Kontrahent, kh_CechaKh, tw_PoziomCen;

-- Dictionaries
CREATE TABLE sl_Rabat (rt_Id INT PRIMARY KEY, rt_Nazwa VARCHAR(50) NOT NULL, rt_Procent DECIMAL(5,2) NULL);
CREATE TABLE sl_CechaKh (ckh_Id INT PRIMARY KEY, ckh_Nazwa VARCHAR(50) NOT NULL);
CREATE TABLE sl_GrupaKh (grk_Id INT PRIMARY KEY, grk_Nazwa VARCHAR(50) NOT NULL);
CREATE TABLE sl_CrmBranza (bra_Id INT PRIMARY KEY, bra_Nazwa VARCHAR(50) NOT NULL);
CREATE TABLE sl_Wojewodztwo (woj_Id INT PRIMARY KEY, woj_Nazwa VARCHAR(50) NOT NULL);
CREATE TABLE sl_Panstwo (pa_Id INT PRIMARY KEY, pa_Nazwa VARCHAR(50) NOT NULL);
-- Price levels (TwCena of a new product)
CREATE TABLE tw_PoziomCen (pc_Id INT PRIMARY KEY, pc_Nazwa VARCHAR(50) NOT NULL);

-- Addresses: type 8 is the company's own
CREATE TABLE adr__Ewid (adr_Id INT PRIMARY KEY, adr_TypAdresu INT NOT NULL, adr_Nazwa VARCHAR(100), adr_NIP VARCHAR(20));
-- Contractors, the columns named as the members of InsERT.Kontrahent; a phone's tel_IdAdresu is kh_Id
CREATE TABLE kh__Kontrahent (
  kh_Id INT PRIMARY KEY, Symbol VARCHAR(20) NOT NULL, Nazwa VARCHAR(100), RabatPrzySprzedazyId INT,
  Osoba BOOL NOT NULL DEFAULT 0, OsobaImie VARCHAR(30), OsobaNazwisko VARCHAR(50), NazwaPelna VARCHAR(200),
  Ulica VARCHAR(60), NrDomu VARCHAR(10), NrLokalu VARCHAR(10), KodPocztowy VARCHAR(8), Miejscowosc VARCHAR(40),
  Wojewodztwo INT, Panstwo INT, REGON VARCHAR(20), NIP VARCHAR(20), PodatnikVatUE BOOL NOT NULL DEFAULT 0,
  WlascicielPesel VARCHAR(11), WWW VARCHAR(100), GaduGadu VARCHAR(20), Skype VARCHAR(50), Email VARCHAR(100),
  CentrumKart BOOL NOT NULL DEFAULT 0, CentrumRat BOOL NOT NULL DEFAULT 0, OdbiorcaDetaliczny BOOL NOT NULL DEFAULT 0,
  AdrDostKodPocztowy VARCHAR(8), AdrDostMiejscowosc VARCHAR(40), AdrDostNazwa VARCHAR(100), AdrDostNrDomu VARCHAR(10),
  AdrDostNrLokalu VARCHAR(10), AdrDostPanstwo INT, AdrDostUlica VARCHAR(60), AdrDostWojewodztwo INT,
  CrmKodPocztowy VARCHAR(8), CrmMiejscowosc VARCHAR(40), CrmNazwa VARCHAR(100), CrmNrDomu VARCHAR(10),
  CrmNrLokalu VARCHAR(10), CrmPanstwo INT, CrmRodzajKontaktu INT, CrmUlica VARCHAR(60), CrmWojewodztwo INT,
  PoziomCenPrzySprzedazyId INT, WlascicielDowodNumer VARCHAR(20), WlascicielDowodDataWydania DATE,
  WlascicielDowodOrganWydajacy VARCHAR(100), Upowaznienie BOOL NOT NULL DEFAULT 0, UpowaznienieOd DATE,
  UpowaznienieOsoba VARCHAR(100), StatusAkcyzowy INT, PodatekAkcyzowy INT, MetodaKasowa BOOL NOT NULL DEFAULT 0,
  EFakturyZgoda BOOL NOT NULL DEFAULT 0, EFakturyData DATE, OpiekunId INT, Powitanie VARCHAR(100),
  ZrodloPozyskaniaId INT, DataPozyskania DATE, CrmZgodaOsobowe BOOL NOT NULL DEFAULT 0,
  CrmZgodaMarketing BOOL NOT NULL DEFAULT 0, CrmZgodaEmail BOOL NOT NULL DEFAULT 0, LiczbaPracownikow INT,
  GotowkaProcent DECIMAL(5,2), KartaPlatniczaProcent DECIMAL(5,2), KredytRatalnyProcent DECIMAL(5,2),
  PrzelewProcent DECIMAL(5,2), KredytKupiecki BOOL NOT NULL DEFAULT 0, KredytKupieckiProcent DECIMAL(5,2),
  KredytMaksLiczbaDokumentow INT, KredytMaksWartoscDokumentu DECIMAL(12,2), KredytMaksWartosc DECIMAL(12,2),
  KredytMaksLiczbaDniSpoznienia INT, GrupaId INT, BranzaId INT, Uwagi VARCHAR(500), DataOkolicznosciowa DATE,
  Pole1 VARCHAR(50), Pole2 VARCHAR(50), Pole3 VARCHAR(50), Pole4 VARCHAR(50),
  Pole5 VARCHAR(50), Pole6 VARCHAR(50), Pole7 VARCHAR(50), Pole8 VARCHAR(50));
CREATE TABLE kh_Pracownik (pk_Id INT PRIMARY KEY, pk_IdKh INT NOT NULL, pk_Imie VARCHAR(30), pk_Nazwisko VARCHAR(50));
CREATE TABLE tel__Ewid (tel_Id INT PRIMARY KEY, tel_IdAdresu INT NOT NULL, tel_Numer VARCHAR(30));
CREATE TABLE kh_CechaKh (ck_IdKh INT NOT NULL, ck_IdCecha INT NOT NULL, PRIMARY KEY (ck_IdKh, ck_IdCecha));
CREATE TABLE rb__RachBankowy (rb_Id INT PRIMARY KEY, rb_TypObiektu INT NOT NULL, rb_IdObiektu INT NOT NULL, rb_Numer VARCHAR(40));

-- The sample company
INSERT INTO sl_Rabat VALUES (1, 'Stały klient', 5.00), (2, 'Hurtowy', 12.50);
INSERT INTO sl_CechaKh VALUES (1, 'VIP'), (2, 'Dostawca'), (3, 'Newsletter');
INSERT INTO sl_GrupaKh VALUES (1, 'Hurtownie'), (2, 'Klienci detaliczni');
INSERT INTO sl_CrmBranza VALUES (1, 'Spożywcza'), (2, 'Budowlana');
INSERT INTO sl_Wojewodztwo VALUES (7, 'mazowieckie'), (12, 'małopolskie');
INSERT INTO sl_Panstwo VALUES (1, 'Polska'), (2, 'Niemcy');
INSERT INTO tw_PoziomCen VALUES (1, 'Detaliczna'), (2, 'Hurtowa'), (3, 'Specjalna');
INSERT INTO adr__Ewid VALUES (1, 8, 'Przykładowa Firma Handlowa', '111-222-33-44');

INSERT INTO kh__Kontrahent (kh_Id, Symbol, Nazwa, NazwaPelna, RabatPrzySprzedazyId, Ulica, NrDomu, KodPocztowy,
  Miejscowosc, Wojewodztwo, Panstwo, NIP, REGON, Email, AdrDostPanstwo, AdrDostWojewodztwo, PoziomCenPrzySprzedazyId,
  GrupaId, BranzaId, KredytKupiecki, KredytRatalnyProcent, KredytKupieckiProcent, GotowkaProcent, LiczbaPracownikow,
  Upowaznienie, UpowaznienieOd, UpowaznienieOsoba, DataPozyskania, Uwagi) VALUES
  (1, 'ALFA', 'Hurtownia Alfa', 'Hurtownia Alfa Sp. j.', 2, 'Prosta', '12', '00-850', 'Warszawa', 7, 1,
   '5260001111', '012345678', 'biuro@alfa.example', 1, 7, 2, 1, 1, 1, 10.00, 20.00, 70.00, 25,
   1, '2024-03-01', 'Anna Nowak', '2023-05-10', 'Płaci w terminie'),
  (2, 'BETA', 'Beta Budownictwo', 'Beta Budownictwo S.A.', 1, 'Długa', '5', '30-001', 'Kraków', 12, 1,
   '6760002222', '123456789', 'kontakt@beta.example', 2, NULL, 1, 1, 2, 0, NULL, NULL, NULL, 120,
   0, NULL, NULL, NULL, NULL);
INSERT INTO kh__Kontrahent (kh_Id, Symbol, Nazwa, Osoba, OsobaImie, OsobaNazwisko, Miejscowosc, Wojewodztwo, Panstwo,
  PoziomCenPrzySprzedazyId, GrupaId, OdbiorcaDetaliczny) VALUES
  (3, 'KOWALSKI', 'Jan Kowalski', 1, 'Jan', 'Kowalski', 'Radom', 7, 1, 1, 2, 1),
  (4, 'MUELLER', 'Müller GmbH', 0, NULL, NULL, 'Berlin', NULL, 2, NULL, NULL, 0);

INSERT INTO kh_Pracownik VALUES (1, 1, 'Anna', 'Nowak'), (2, 1, 'Piotr', 'Wiśniewski'), (3, 2, 'Ewa', 'Zielińska'),
  (4, 2, 'Marek', 'Lewandowski'), (5, 2, 'Ola', 'Kamińska');
INSERT INTO tel__Ewid VALUES (1, 1, '22 111 22 33'), (2, 1, '600 100 200'), (3, 2, '12 444 55 66'), (4, 3, '501 502 503');
INSERT INTO kh_CechaKh VALUES (1, 1), (1, 2), (3, 3);
INSERT INTO rb__RachBankowy VALUES (1, 1, 1, '11 1020 0000 0000 0000 0000 0001'), (2, 1, 2, '22 1140 0000 0000 0000 0000 0002');
