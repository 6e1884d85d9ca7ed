CREATE TABLE System (Version TEXT NOT NULL, LastProcessedID INTEGER NOT NULL);
INSERT INTO System (Version, LastProcessedID) VALUES ('0.0', 0);
CREATE TABLE Measurement (ID INTEGER PRIMARY KEY AUTOINCREMENT, Timestamp DATETIME NOT NULL, Value TEXT NOT NULL);
CREATE INDEX IX_Measurement_Timestamp ON Measurement (Timestamp);
