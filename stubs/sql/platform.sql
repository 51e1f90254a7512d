-- Stand-in for the suite's platform database and the other modules' tables (preferences, batch processing,
-- water asset management, CRM, work management, billing accounts) with the reference rows they need.
-- Run first; src/sql/module.sql and stubs/sql/sample.sql follow.

-- ---------------------------------------------------------------- preferences
CREATE SCHEMA core_prefs;

CREATE TABLE core_prefs.preference (
    employeeid  varchar(40)  NOT NULL,
    family      varchar(100) NOT NULL,
    name        varchar(100) NOT NULL,
    value       text,
    PRIMARY KEY (employeeid, family, name)
);

-- ---------------------------------------------------------------- batch processing
CREATE SCHEMA core_batchprocessing;

CREATE TABLE core_batchprocessing.server (
    serverkey   serial PRIMARY KEY,
    servername  varchar(100) NOT NULL,
    isdefault   char(1) NOT NULL DEFAULT 'N'
);

CREATE TABLE core_batchprocessing.task (
    taskkey        serial PRIMARY KEY,
    taskname       varchar(200) NOT NULL,
    moniker        varchar(200) NOT NULL,
    tasktype       varchar(20),
    uccappletname  varchar(200),
    condition      text
);

-- scheduletype: Welririx.Resources.TimeScheduleType by number (ManualBatch = 0)
CREATE TABLE core_batchprocessing.timeschedule (
    timeschedulekey   serial PRIMARY KEY,
    scheduletype      integer NOT NULL DEFAULT 0,
    nextscheduledate  timestamp,
    startingdate      timestamp
);

-- schedulestatus: Welririx.Core.BatchProcessing.BatchScheduleStatus by name (Ready, Running, Completed, Failed)
CREATE TABLE core_batchprocessing.schedule (
    schedulekey      serial PRIMARY KEY,
    taskkey          integer NOT NULL REFERENCES core_batchprocessing.task (taskkey),
    timeschedulekey  integer REFERENCES core_batchprocessing.timeschedule (timeschedulekey),
    serverkey        integer REFERENCES core_batchprocessing.server (serverkey),
    schedulestatus   varchar(20) NOT NULL DEFAULT 'Ready',
    startdatetime    timestamp,
    enddatetime      timestamp,
    statusmessage    text
);

-- ---------------------------------------------------------------- CRM
CREATE SCHEMA crm;

-- Service request types (problem definitions). isreread marks the meter re-read request.
CREATE TABLE crm.probdefn (
    probkey         serial PRIMARY KEY,
    probcode        varchar(20) NOT NULL UNIQUE,
    description     varchar(200),
    priority        varchar(20),
    responsibility  varchar(40),
    isreread        char(1) NOT NULL DEFAULT 'N'
);

CREATE TABLE crm.resolution (
    code  varchar(20) PRIMARY KEY
);

-- A service request. status: OPEN, CANCELLED (a cancelled re-read request is resolved too).
CREATE TABLE crm.servicerequest (
    servicerequestnumber    serial PRIMARY KEY,
    probkey                 integer REFERENCES crm.probdefn (probkey),
    addresskey              integer,
    position                integer,
    assetkey                integer,
    accountkey              integer,
    readercode              varchar(20),
    problemcode             varchar(20),
    initiateddatetime       timestamp,
    scheduledstartdatetime  timestamp,
    takenbyemployeeid       varchar(40),
    priority                varchar(20),
    responsibility          varchar(40),
    comments                text,
    status                  varchar(20) NOT NULL DEFAULT 'OPEN',
    isreread                char(1) NOT NULL DEFAULT 'N',
    isresolved              char(1) NOT NULL DEFAULT 'N',
    resolveddatetime        timestamp,
    resolutioncode          varchar(20)
);
-- Request numbers start above 1: the review module reads re-read request number 1 as "none".
ALTER SEQUENCE crm.servicerequest_servicerequestnumber_seq RESTART WITH 1001;

-- ---------------------------------------------------------------- work management
CREATE SCHEMA workmanagement;

CREATE TABLE workmanagement.actdefn (
    actkey       serial PRIMARY KEY,
    actcode      varchar(20) NOT NULL UNIQUE,
    description  varchar(200),
    priority     varchar(20)
);

-- A work order. status: OPEN.
CREATE TABLE workmanagement.workorder (
    workordernumber         serial PRIMARY KEY,
    actkey                  integer REFERENCES workmanagement.actdefn (actkey),
    addresskey              integer,
    position                integer,
    assetkey                integer,
    accountkey              integer,
    readercode              varchar(20),
    problemcode             varchar(20),
    initiateddatetime       timestamp,
    scheduledstartdatetime  timestamp,
    takenbyemployeeid       varchar(40),
    priority                varchar(20),
    comments                text,
    status                  varchar(20) NOT NULL DEFAULT 'OPEN'
);

-- ---------------------------------------------------------------- water asset management
CREATE SCHEMA assetmanagement_water;

-- A service address.
CREATE TABLE assetmanagement_water.address (
    addresskey   serial PRIMARY KEY,
    addressline  varchar(200) NOT NULL
);

-- Meter unit types. configuration: MeterRegisterConfig by number (SingleRead = 0, DualRead = 1).
CREATE TABLE assetmanagement_water.unittype (
    code           varchar(20) PRIMARY KEY,
    configuration  integer NOT NULL DEFAULT 0
);

-- A water meter (an asset), installed at an address.
CREATE TABLE assetmanagement_water.watermeter (
    assetkey     serial PRIMARY KEY,
    meterid      varchar(40) NOT NULL UNIQUE,
    unittype     varchar(20) REFERENCES assetmanagement_water.unittype (code),
    addresskey   integer REFERENCES assetmanagement_water.address (addresskey)
);

-- A meter position of an address: the meter now installed there, the reading route
-- (metermanagement_water.route.routekey), the order in the route and the manual review flag.
CREATE TABLE assetmanagement_water.meterposition (
    addresskey    integer NOT NULL REFERENCES assetmanagement_water.address (addresskey),
    position      integer NOT NULL,
    assetkey      integer REFERENCES assetmanagement_water.watermeter (assetkey),
    routekey      integer,
    indexno       integer NOT NULL DEFAULT 0,
    manualreview  char(1) NOT NULL DEFAULT 'N',
    PRIMARY KEY (addresskey, position)
);

-- Reader codes (left by the reader) and problem codes (found on the meter). exceptflag 'Y': the code
-- makes the reading an exception; defsrprobkey: the default service request type; actkey: the default
-- work order activity.
CREATE TABLE assetmanagement_water.meterreadercode (
    code          varchar(20) PRIMARY KEY,
    exceptflag    char(1) NOT NULL DEFAULT 'N',
    defsrprobkey  integer REFERENCES crm.probdefn (probkey),
    actkey        integer REFERENCES workmanagement.actdefn (actkey)
);

CREATE TABLE assetmanagement_water.meterproblemcode (
    code          varchar(20) PRIMARY KEY,
    exceptflag    char(1) NOT NULL DEFAULT 'N',
    defsrprobkey  integer REFERENCES crm.probdefn (probkey),
    actkey        integer REFERENCES workmanagement.actdefn (actkey)
);

-- A reading of the meter (assetkey) at a meter position (addresskey, position).
-- readyflag 'Y': approved, ready to bill. iscycle 'Y': a cycle reading, 'N' an additional one.
-- highreading/highusage/highbillableusage: the second register of a dual-read meter.
-- isbilled 'Y': the reading has been billed; it stays ready to bill (it cannot be unapproved).
CREATE TABLE assetmanagement_water.meterreading (
    readingkey         serial PRIMARY KEY,
    assetkey           integer REFERENCES assetmanagement_water.watermeter (assetkey),
    addresskey         integer NOT NULL,
    position           integer NOT NULL,
    readingdatetime    timestamp NOT NULL,
    reading            numeric(14,3) NOT NULL DEFAULT 0,
    usage              numeric(14,3) NOT NULL DEFAULT 0,
    billableusage      numeric(14,3) NOT NULL DEFAULT 0,
    highreading        numeric(14,3) NOT NULL DEFAULT 0,
    highusage          numeric(14,3) NOT NULL DEFAULT 0,
    highbillableusage  numeric(14,3) NOT NULL DEFAULT 0,
    iscycle            char(1) NOT NULL DEFAULT 'Y',
    isestimate         char(1) NOT NULL DEFAULT 'N',
    isnoread           char(1) NOT NULL DEFAULT 'N',
    readyflag          char(1) NOT NULL DEFAULT 'N',
    readercode         varchar(20),
    problemcode        varchar(20),
    fieldnotes         varchar(400),
    auditflag          char(1) NOT NULL DEFAULT 'N',
    isbilled           char(1) NOT NULL DEFAULT 'N'
);

CREATE INDEX meterreading_position ON assetmanagement_water.meterreading (addresskey, position, readingdatetime);

-- ---------------------------------------------------------------- billing accounts
CREATE SCHEMA billing;

-- A customer account at an address; open while closedate is null. preselectforbilling 'Y': the address
-- is picked for the next billing run.
CREATE TABLE billing.account (
    accountkey           serial PRIMARY KEY,
    accountno            varchar(40) NOT NULL UNIQUE,
    addresskey           integer NOT NULL REFERENCES assetmanagement_water.address (addresskey),
    opendate             date NOT NULL,
    closedate            date,
    preselectforbilling  char(1) NOT NULL DEFAULT 'N'
);

-- ================================================================ reference rows
INSERT INTO core_batchprocessing.server (servername, isdefault) VALUES
    ('WEB', 'Y');

INSERT INTO crm.probdefn (probcode, description, priority, responsibility, isreread) VALUES
    ('REREAD',  'Meter re-read',               'NORMAL', 'METER READING', 'Y'),
    ('MTRINSP', 'Meter inspection',            'NORMAL', 'FIELD SERVICE', 'N'),
    ('LEAK',    'Possible leak',               'HIGH',   'FIELD SERVICE', 'N'),
    ('ACCESS',  'No access to meter',          'LOW',    'METER READING', 'N'),
    ('DAMAGE',  'Damaged meter',               'HIGH',   'FIELD SERVICE', 'N');

-- DONE: completed; CANCEL: cancelled by reading review.
INSERT INTO crm.resolution (code) VALUES
    ('DONE'),
    ('CANCEL');

INSERT INTO workmanagement.actdefn (actcode, description, priority) VALUES
    ('INSPECT', 'Inspect meter',  'NORMAL'),
    ('REPAIR',  'Repair meter',   'HIGH'),
    ('REPLACE', 'Replace meter',  'HIGH'),
    ('CLEAR',   'Clear access',   'LOW');

-- Residential and commercial single register meters, dual register compound meters.
INSERT INTO assetmanagement_water.unittype (code, configuration) VALUES
    ('RES', 0),
    ('COM', 0),
    ('DUAL', 1);

-- DOG: dog in yard; LCK: gate locked; OK: read without note.
INSERT INTO assetmanagement_water.meterreadercode (code, exceptflag, defsrprobkey, actkey) VALUES
    ('DOG', 'Y', (SELECT probkey FROM crm.probdefn WHERE probcode = 'ACCESS'), (SELECT actkey FROM workmanagement.actdefn WHERE actcode = 'CLEAR')),
    ('LCK', 'Y', (SELECT probkey FROM crm.probdefn WHERE probcode = 'ACCESS'), (SELECT actkey FROM workmanagement.actdefn WHERE actcode = 'CLEAR')),
    ('OK',  'N', NULL, NULL);

-- BRK: broken register; LKG: leak at meter; FOG: fogged dial.
INSERT INTO assetmanagement_water.meterproblemcode (code, exceptflag, defsrprobkey, actkey) VALUES
    ('BRK', 'Y', (SELECT probkey FROM crm.probdefn WHERE probcode = 'DAMAGE'), (SELECT actkey FROM workmanagement.actdefn WHERE actcode = 'REPLACE')),
    ('LKG', 'Y', (SELECT probkey FROM crm.probdefn WHERE probcode = 'LEAK'),   (SELECT actkey FROM workmanagement.actdefn WHERE actcode = 'REPAIR')),
    ('FOG', 'N', (SELECT probkey FROM crm.probdefn WHERE probcode = 'MTRINSP'), (SELECT actkey FROM workmanagement.actdefn WHERE actcode = 'INSPECT'));
