-- Part C, the web site: its two MariaDB databases with their first rows.
-- mariadb < web.sql (as root) makes them anew; the site connects as customerweb (web.config).
DROP DATABASE IF EXISTS customer;
DROP DATABASE IF EXISTS websql;
CREATE DATABASE customer CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
CREATE DATABASE websql CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
CREATE USER IF NOT EXISTS 'customerweb'@'localhost' IDENTIFIED BY 'customerweb';
CREATE USER IF NOT EXISTS 'customerweb'@'127.0.0.1' IDENTIFIED BY 'customerweb';
GRANT ALL ON customer.* TO 'customerweb'@'localhost', 'customerweb'@'127.0.0.1';
GRANT ALL ON websql.* TO 'customerweb'@'localhost', 'customerweb'@'127.0.0.1';

USE customer;
CREATE TABLE tblCustomer (
    dataid INT AUTO_INCREMENT PRIMARY KEY,
    CustomerName VARCHAR(100) NOT NULL,
    Kana VARCHAR(100) NOT NULL
);
CREATE TABLE tblDogInfo (
    dataid INT AUTO_INCREMENT PRIMARY KEY,
    CustomerID INT NOT NULL,
    DogName VARCHAR(100) NOT NULL
);
CREATE TABLE tblSchedule (
    dataid INT AUTO_INCREMENT PRIMARY KEY,
    CustomerID INT NOT NULL,
    JobDate DATE NOT NULL,
    Morning INT NOT NULL DEFAULT 0,
    Daytime INT NOT NULL DEFAULT 0,
    Afternoon INT NOT NULL DEFAULT 0,
    scNote VARCHAR(255) NOT NULL DEFAULT ''
);
INSERT INTO tblCustomer (dataid, CustomerName, Kana) VALUES
    (1, '青木 花子', 'あおき はなこ'),
    (2, '加藤 太郎', 'かとう たろう'),
    (3, '佐藤 次郎', 'さとう じろう');
INSERT INTO tblDogInfo (CustomerID, DogName) VALUES (1, 'ポチ'), (1, 'ハナ'), (2, 'コロ');
INSERT INTO tblSchedule (CustomerID, JobDate, Morning, Daytime, Afternoon, scNote) VALUES
    (1, '2026-05-11', 1, 0, 1, ''),
    (1, '2026-05-12', 1, 0, 0, ''),
    (1, '2026-05-13', 0, 1, 0, '散歩');

USE websql;
CREATE TABLE wp_ikoiposts (
    id INT AUTO_INCREMENT PRIMARY KEY,
    post_date DATETIME NOT NULL,
    post_title VARCHAR(255) NOT NULL,
    post_content TEXT NOT NULL,
    post_status VARCHAR(20) NOT NULL
);
CREATE TABLE wp_ikoiterms (term_id INT PRIMARY KEY, name VARCHAR(200) NOT NULL);
CREATE TABLE wp_ikoiterm_taxonomy (term_taxonomy_id INT PRIMARY KEY, term_id INT NOT NULL);
CREATE TABLE wp_ikoiterm_relationships (object_id INT NOT NULL, term_taxonomy_id INT NOT NULL);
INSERT INTO wp_ikoiterms VALUES (1, 'おすすめ商品、お知らせ'), (2, '日記');
INSERT INTO wp_ikoiterm_taxonomy VALUES (1, 1), (2, 2);
INSERT INTO wp_ikoiposts (id, post_date, post_title, post_content, post_status) VALUES
    (1, '2026-01-10 10:00:00', '新しいおやつ', '...', 'publish'),
    (2, '2026-02-10 10:00:00', '休業のお知らせ', '...', 'publish'),
    (3, '2026-03-10 10:00:00', '散歩の日記', '...', 'publish'),
    (4, '2026-04-10 10:00:00', '下書き', '...', 'draft');
INSERT INTO wp_ikoiterm_relationships VALUES (1, 1), (2, 1), (3, 2), (4, 1);
