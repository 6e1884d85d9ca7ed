-- The empty project database (DocumentData.sdf) that SqlCeStorageService.CreateDatabase copies, as its schema script
-- (SQL Server Compact SQL): the tables and columns the storage service reads and writes. The service adds ImageData,
-- ServerTimestamp, WeightedCounts, MinRequiredContentVersion and ExternalPreviewInfo itself when it opens the database.
CREATE TABLE System (Version nvarchar(20) NOT NULL);
CREATE TABLE DocumentHeader (
	DocumentId int IDENTITY(1,1) PRIMARY KEY,
	ProjectGuid uniqueidentifier NOT NULL,
	DocumentGuid uniqueidentifier NOT NULL,
	DisplayName nvarchar(4000) NOT NULL,
	TargetLang nvarchar(20) NOT NULL,
	StaticInfo image NOT NULL,
	DynamicInfo image NOT NULL,
	SegmentStatistics image NOT NULL,
	DBClusterSize smallint NOT NULL,
	Comments image NULL,
	WorkflowInfo image NULL,
	TagDefinitions image NULL,
	LQAModel image NULL);
-- Not unique: a split or join shifts the Seq of the blocks behind it by one UPDATE.
CREATE TABLE DocumentData (DocumentId int NOT NULL, Seq int NOT NULL, RowData image NOT NULL);
CREATE INDEX IX_DocumentData ON DocumentData (DocumentId, Seq);
CREATE TABLE DocumentRepetition (ProjectGuid uniqueidentifier NOT NULL, DocumentGuid uniqueidentifier NOT NULL, TargetLang nvarchar(20) NOT NULL, RepData image NOT NULL);
