-- Creates the `user` database and its `user` table (idempotent).
CREATE DATABASE IF NOT EXISTS `user` CHARACTER SET utf8mb4;
USE `user`;
CREATE TABLE IF NOT EXISTS `user` (
  id INT AUTO_INCREMENT PRIMARY KEY,
  account VARCHAR(64) NOT NULL UNIQUE,
  password VARCHAR(64) COLLATE utf8mb4_bin NOT NULL,
  recentScore1 INT NOT NULL DEFAULT 0,
  recentScore2 INT NOT NULL DEFAULT 0,
  recentScore3 INT NOT NULL DEFAULT 0,
  recentScore4 INT NOT NULL DEFAULT 0,
  recentScore5 INT NOT NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
-- A table made before passwords were matched exactly (case and all) gets the binary collation too.
ALTER TABLE `user` MODIFY password VARCHAR(64) COLLATE utf8mb4_bin NOT NULL;
-- Passwords are kept as SHA-256 of account + password (StartSceneManager.HashPassword); a row still in plain text is hashed once.
UPDATE `user` SET password = SHA2(CONCAT(account, password), 256) WHERE password NOT REGEXP '^[0-9a-f]{64}$';
