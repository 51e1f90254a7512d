-- The Water Readings Review module's own tables (schema metermanagement_water) and reference data:
-- reading cycles, routes, reading review setups, usage estimation setups.
-- Runs after stubs/sql/platform.sql (it refers to its crm, assetmanagement_water and billing tables).

CREATE SCHEMA metermanagement_water;

-- ---------------------------------------------------------------- reading cycles and routes
-- A reading cycle; periodstartdate/periodenddate: the current reading period. Readings of the cycle's
-- meter positions taken on or after periodstartdate are current.
CREATE TABLE metermanagement_water.readingcycle (
    readingcyclekey  serial PRIMARY KEY,
    code             varchar(20) NOT NULL UNIQUE,
    description      varchar(200),
    periodstartdate  date NOT NULL,
    periodenddate    date
);

-- A reading route of a cycle. Route key 1 stands for "all routes" in the module, so real routes
-- start at 2.
CREATE SEQUENCE metermanagement_water.route_routekey_seq START WITH 11;

CREATE TABLE metermanagement_water.route (
    routekey         integer PRIMARY KEY DEFAULT nextval('metermanagement_water.route_routekey_seq'),
    routeid          varchar(20) NOT NULL,
    description      varchar(200),
    readingcyclekey  integer NOT NULL REFERENCES metermanagement_water.readingcycle (readingcyclekey)
);

-- ---------------------------------------------------------------- reading review setups
-- How readings of one meter unit type (unittype; NULL for the default setup) are reviewed: the
-- usage limits in percent of the compare usage, the colours (32-bit ARGB integers), the default action
-- of each exception (ReadingDefaultAction: 0 None, 1 Reread, 2 Estimate), the approval handlers, the
-- re-read service request type and the resolution code of a cancelled re-read.
CREATE TABLE metermanagement_water.readingreviewsetup (
    readingreviewsukey          integer PRIMARY KEY,
    unittype                    varchar(20) REFERENCES assetmanagement_water.unittype (code),
    isdefault                   char(1) NOT NULL DEFAULT 'N',
    high1percent                numeric(10,2) NOT NULL,
    high2percent                numeric(10,2) NOT NULL,
    high3percent                numeric(10,2) NOT NULL,
    low1percent                 numeric(10,2) NOT NULL,
    low2percent                 numeric(10,2) NOT NULL,
    low3percent                 numeric(10,2) NOT NULL,
    noreadingbackground         integer NOT NULL DEFAULT 0,
    zerousagebackground         integer NOT NULL DEFAULT 0,
    zerousagetext               integer NOT NULL DEFAULT 0,
    negativeusagebackground     integer NOT NULL DEFAULT 0,
    negativeusagetext           integer NOT NULL DEFAULT 0,
    high1background             integer NOT NULL DEFAULT 0,
    high1text                   integer NOT NULL DEFAULT 0,
    high2background             integer NOT NULL DEFAULT 0,
    high2text                   integer NOT NULL DEFAULT 0,
    high3background             integer NOT NULL DEFAULT 0,
    high3text                   integer NOT NULL DEFAULT 0,
    low1background              integer NOT NULL DEFAULT 0,
    low1text                    integer NOT NULL DEFAULT 0,
    low2background              integer NOT NULL DEFAULT 0,
    low2text                    integer NOT NULL DEFAULT 0,
    low3background              integer NOT NULL DEFAULT 0,
    low3text                    integer NOT NULL DEFAULT 0,
    noaccountbackground         integer NOT NULL DEFAULT 0,
    noaccounttext               integer NOT NULL DEFAULT 0,
    estimatedbackground         integer NOT NULL DEFAULT 0,
    estimatedtext               integer NOT NULL DEFAULT 0,
    readercodebackground        integer NOT NULL DEFAULT 0,
    readercodetext              integer NOT NULL DEFAULT 0,
    problemcodebackground       integer NOT NULL DEFAULT 0,
    problemcodetext             integer NOT NULL DEFAULT 0,
    noreadingdefaultaction      integer NOT NULL DEFAULT 0,
    zerousagedefaultaction      integer NOT NULL DEFAULT 0,
    negativeusagedefaultaction  integer NOT NULL DEFAULT 0,
    noaccountdefaultaction      integer NOT NULL DEFAULT 0,
    hi1defaultaction            integer NOT NULL DEFAULT 0,
    high2defaultaction          integer NOT NULL DEFAULT 0,
    high3defaultaction          integer NOT NULL DEFAULT 0,
    low1defaultaction           integer NOT NULL DEFAULT 0,
    low2defaultaction           integer NOT NULL DEFAULT 0,
    low3defaultaction           integer NOT NULL DEFAULT 0,
    uponcyclereadhandlerkey     integer NOT NULL DEFAULT 0,
    uponadditionalreadhandlerkey integer NOT NULL DEFAULT 0,
    preselectaccountforbilling  char(1) NOT NULL DEFAULT 'N',
    rereadprobkey               integer REFERENCES crm.probdefn (probkey),
    cancelrereadresolution      varchar(20) REFERENCES crm.resolution (code)
);

-- ---------------------------------------------------------------- analysis runs and rows
-- One run of the analysis: cycle code, route (1 = all routes), compare option
-- (ReadingReviewComparisonOptions). Batch keys 1 and below mean "no batch" in the module.
CREATE SEQUENCE metermanagement_water.watermeterreadingbatch_key_seq START WITH 1001;

CREATE TABLE metermanagement_water.watermeterreadingbatch (
    watermeterreadingbatchkey  integer PRIMARY KEY DEFAULT nextval('metermanagement_water.watermeterreadingbatch_key_seq'),
    batchdate                  timestamp NOT NULL,
    cycle                      varchar(20) NOT NULL,
    routekey                   integer NOT NULL DEFAULT 1,
    compareoptions             integer NOT NULL,
    excludemeters              char(1) NOT NULL DEFAULT 'N'
);

-- One analysed meter position of a run.
-- exceptiontype: the category (ReadingReviewExceptionType: 1 exception, 2 acceptable, 3 approved,
-- 4 problem code, 5 reader code); exception: the description of the exception found ("High Usage", ...);
-- exceptiondescription: the error met on the row. readingtype: 1 cycle, 3 additional.
-- The *usagereadingkeys columns list the reading keys that make up a usage, comma separated.
-- keycolumn: routeid_addresskey_position.
CREATE TABLE metermanagement_water.watermeteranalysis (
    watermeteranalysiskey    serial PRIMARY KEY,
    batchkey                 integer NOT NULL REFERENCES metermanagement_water.watermeterreadingbatch (watermeterreadingbatchkey) ON DELETE CASCADE,
    parentkey                integer,
    readingtype              integer NOT NULL DEFAULT 1,
    exceptiontype            integer NOT NULL,
    exception                varchar(60) NOT NULL,
    exceptiondescription     varchar(2000),
    usagepercentage          double precision,
    routekey                 integer,
    routeid                  varchar(20),
    sequenceno               varchar(20),
    indexno                  integer,
    addresskey               integer NOT NULL,
    address                  varchar(300),
    position                 integer NOT NULL,
    readingcompkey           integer,
    readingunittype          varchar(20),
    readingmeterid           varchar(40),
    currentmeterid           varchar(40),
    currentreadingkey        integer,
    currentreading           double precision,
    currenthighreading       double precision,
    currentusage             double precision,
    currenthighusage         double precision,
    currentbillable          double precision,
    currentreadingdate       timestamp,
    currentfieldnotes        varchar(400),
    currentestimatedflag     char(1),
    currentusagereadingkeys  varchar(200),
    comparereadingkey        integer,
    comparereading           double precision,
    comparehighreading       double precision,
    compareusage             double precision,
    comparebillable          double precision,
    compareestimatedflag     char(1),
    compareusagereadingkeys  varchar(200),
    noreadflag               char(1),
    auditflag                char(1),
    readercode               varchar(20),
    problemcode              varchar(20),
    readercodebackcolor      integer,
    readercodetextcolor      integer,
    problemcodebackcolor     integer,
    problemcodetextcolor     integer,
    oldestaccountkey         integer,
    oldestaccountno          varchar(40),
    isreadingapproved        char(1),
    manualreviewflag         char(1),
    defaultaction            varchar(40),
    otheraction              varchar(40),
    approve                  varchar(40),
    reread                   varchar(60),
    rereadservicerequestno   integer,
    isrereadresolved         char(1),
    serreq                   varchar(60),
    workorder                varchar(60),
    keycolumn                varchar(100) GENERATED ALWAYS AS (coalesce(routeid, '') || '_' || addresskey || '_' || position) STORED
);

CREATE INDEX watermeteranalysis_batch ON metermanagement_water.watermeteranalysis (batchkey, exceptiontype);
CREATE INDEX watermeteranalysis_position ON metermanagement_water.watermeteranalysis (addresskey, position);

-- ---------------------------------------------------------------- usage estimation
-- How usage is estimated: the default single-cycle rule group scales the average daily usage of the
-- last historyperiods reading periods to the days since the previous reading.
CREATE TABLE metermanagement_water.usageestimationsetup (
    usageestimationsetupkey  serial PRIMARY KEY,
    historyperiods           integer NOT NULL DEFAULT 1
);

-- One usage estimate made by the rule group, with its basis.
CREATE TABLE metermanagement_water.usageestimatehistory (
    usageestimatehistorykey  serial PRIMARY KEY,
    usageestimationsetupkey  integer REFERENCES metermanagement_water.usageestimationsetup (usageestimationsetupkey),
    addresskey               integer NOT NULL,
    position                 integer NOT NULL,
    readingdatetime          timestamp,
    highregister             char(1) NOT NULL DEFAULT 'N',
    basisusage               double precision,
    basisdays                double precision,
    estimatedays             double precision,
    estimatedusage           double precision,
    message                  varchar(400),
    createddatetime          timestamp NOT NULL
);

-- ================================================================ reference data
-- The current reading period of each cycle is the month around today, so that the readings taken in
-- the last days are current whenever the database is made.
INSERT INTO metermanagement_water.readingcycle (code, description, periodstartdate, periodenddate) VALUES
    ('C01', 'Monthly cycle 1', current_date - 15, current_date + 15),
    ('C02', 'Monthly cycle 2', current_date - 15, current_date + 15);

INSERT INTO metermanagement_water.route (routeid, description, readingcyclekey) VALUES
    ('R100', 'North route', (SELECT readingcyclekey FROM metermanagement_water.readingcycle WHERE code = 'C01')),
    ('R200', 'South route', (SELECT readingcyclekey FROM metermanagement_water.readingcycle WHERE code = 'C01'));

-- Colours: red -65536 (FFFF0000), white -1, black -16777216, yellow -256, orange -23296 (FFFFA500),
-- light blue -5383962 (FFADD8E6), pink -16181 (FFFFC0CB), light green -7278960 (FF90EE90), gray -8355712.
INSERT INTO metermanagement_water.readingreviewsetup (
    readingreviewsukey, unittype, isdefault,
    high1percent, high2percent, high3percent, low1percent, low2percent, low3percent,
    noreadingbackground, zerousagebackground, zerousagetext, negativeusagebackground, negativeusagetext,
    high1background, high1text, high2background, high2text, high3background, high3text,
    low1background, low1text, low2background, low2text, low3background, low3text,
    noaccountbackground, noaccounttext, estimatedbackground, estimatedtext,
    readercodebackground, readercodetext, problemcodebackground, problemcodetext,
    noreadingdefaultaction, zerousagedefaultaction, negativeusagedefaultaction, noaccountdefaultaction,
    hi1defaultaction, high2defaultaction, high3defaultaction, low1defaultaction, low2defaultaction, low3defaultaction,
    uponcyclereadhandlerkey, uponadditionalreadhandlerkey, preselectaccountforbilling,
    rereadprobkey, cancelrereadresolution)
VALUES
    (1001, NULL, 'Y',
     150, 200, 300, 50, 25, 10,
     -256, -5383962, -16777216, -65536, -1,
     -256, -16777216, -23296, -16777216, -65536, -1,
     -5383962, -16777216, -7278960, -16777216, -8355712, -1,
     -16181, -16777216, -7278960, -16777216,
     -256, -16777216, -23296, -16777216,
     2, 1, 1, 0,
     0, 1, 1, 0, 1, 1,
     1, 2, 'Y',
     (SELECT probkey FROM crm.probdefn WHERE probcode = 'REREAD'), 'CANCEL'),
    (1002, 'RES', 'N',
     150, 200, 300, 50, 25, 10,
     -256, -5383962, -16777216, -65536, -1,
     -256, -16777216, -23296, -16777216, -65536, -1,
     -5383962, -16777216, -7278960, -16777216, -8355712, -1,
     -16181, -16777216, -7278960, -16777216,
     -256, -16777216, -23296, -16777216,
     2, 1, 1, 0,
     0, 1, 1, 0, 1, 1,
     1, 2, 'Y',
     (SELECT probkey FROM crm.probdefn WHERE probcode = 'REREAD'), 'CANCEL'),
    (1003, 'COM', 'N',
     125, 175, 250, 75, 50, 25,
     -256, -5383962, -16777216, -65536, -1,
     -256, -16777216, -23296, -16777216, -65536, -1,
     -5383962, -16777216, -7278960, -16777216, -8355712, -1,
     -16181, -16777216, -7278960, -16777216,
     -256, -16777216, -23296, -16777216,
     1, 1, 1, 0,
     0, 1, 1, 0, 1, 1,
     1, 2, 'N',
     (SELECT probkey FROM crm.probdefn WHERE probcode = 'REREAD'), 'CANCEL'),
    (1004, 'DUAL', 'N',
     150, 200, 300, 50, 25, 10,
     -256, -5383962, -16777216, -65536, -1,
     -256, -16777216, -23296, -16777216, -65536, -1,
     -5383962, -16777216, -7278960, -16777216, -8355712, -1,
     -16181, -16777216, -7278960, -16777216,
     -256, -16777216, -23296, -16777216,
     2, 1, 1, 0,
     0, 1, 1, 0, 1, 1,
     1, 2, 'N',
     (SELECT probkey FROM crm.probdefn WHERE probcode = 'REREAD'), 'CANCEL');

-- The average daily usage of the last three periods.
INSERT INTO metermanagement_water.usageestimationsetup (historyperiods) VALUES (3);
