-- The filters' tables. Dropped first, so that loading it again starts afresh.
DROP TABLE IF EXISTS FilterCriteriaTerm, Filter, FilterableColumn, FilterReference;

CREATE TABLE FilterReference (
	FilterReferenceId integer PRIMARY KEY,
	Name varchar(100) NOT NULL UNIQUE,
	EntityDescription varchar(100),
	AllowUnfiltered boolean NOT NULL,
	PersistSelection boolean NOT NULL,
	InitialSelection varchar(50)
);

CREATE TABLE FilterableColumn (
	FilterableColumnId integer PRIMARY KEY,
	FilterReferenceId integer NOT NULL REFERENCES FilterReference,
	ColumnName varchar(100) NOT NULL,
	DataSourceTableName varchar(100)
);

CREATE TABLE Filter (
	FilterId varchar(36) PRIMARY KEY,
	FilterReferenceId integer NOT NULL REFERENCES FilterReference,
	DisplayName varchar(50) NOT NULL,
	FilterSource varchar(10) NOT NULL
);

CREATE UNIQUE INDEX "UIX_Filter_FilterReferenceId_DisplayName" ON Filter (FilterReferenceId, DisplayName);

CREATE TABLE FilterCriteriaTerm (
	FilterCriteriaTermId varchar(36) PRIMARY KEY,
	FilterId varchar(36) NOT NULL REFERENCES Filter ON DELETE CASCADE,
	Sequence integer NOT NULL,
	ColumnName varchar(100) NOT NULL,
	Operator varchar(20) NOT NULL,
	Value varchar(100) NOT NULL
);
