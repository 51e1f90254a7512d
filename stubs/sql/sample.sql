-- Stand-in for a customer's data: a small sample set for cycle C01 (routes R100 and R200): addresses,
-- accounts, meters at meter positions and their readings, chosen so that the water meter analysis
-- finds every exception it knows. Runs after stubs/sql/platform.sql and src/sql/module.sql.
-- Readings are dated relative to today: the current reading one day ago (inside the cycle's
-- current period), earlier ones 31, 61 and 91 days ago, 30 units of usage a period unless noted.

-- A unit type (irrigation meters) that has no reading review setup.
INSERT INTO assetmanagement_water.unittype (code, configuration) VALUES
    ('IRR', 0);

-- addr: address number; route; indexno; unit type; manual review; account state (O open, C closed);
-- what the analysis should find.
CREATE TEMPORARY TABLE sample_position (
    addr         integer,
    routeid      varchar(20),
    indexno      integer,
    unittype     varchar(20),
    manualreview char(1),
    account      char(1),
    expected     varchar(60)
);

INSERT INTO sample_position VALUES
    (101, 'R100', 10, 'RES',  'N', 'O', 'Normal Usage'),
    (102, 'R100', 20, 'RES',  'N', 'O', 'High Usage'),
    (103, 'R100', 30, 'RES',  'N', 'O', 'Higher Usage'),
    (104, 'R100', 40, 'RES',  'N', 'O', 'Highest Usage'),
    (105, 'R100', 50, 'RES',  'N', 'O', 'Low Usage'),
    (106, 'R100', 60, 'RES',  'N', 'O', 'Lower Usage'),
    (107, 'R100', 70, 'RES',  'N', 'O', 'Lowest Usage'),
    (108, 'R100', 80, 'RES',  'N', 'O', 'Zero Current Usage'),
    (109, 'R100', 90, 'RES',  'N', 'O', 'Negative Current Usage'),
    (110, 'R100', 100, 'RES', 'N', 'O', 'No Current Reading'),
    (201, 'R200', 10, 'RES',  'N', 'C', 'Usage And No Account'),
    (202, 'R200', 20, 'RES',  'Y', 'O', 'Manual Review On Meter Position'),
    (203, 'R200', 30, 'IRR',  'N', 'O', 'UnitType Not Found'),
    (204, 'R200', 40, 'RES',  'N', 'O', 'Normal Usage, reader code DOG (reader code tab)'),
    (205, 'R200', 50, 'COM',  'N', 'O', 'Normal Usage, problem code BRK (problem code tab)'),
    (206, 'R200', 60, 'RES',  'N', 'O', 'Normal Usage, already approved (approved tab)'),
    (207, 'R200', 70, 'RES',  'N', 'O', 'No Current Reading (no-read left by the reader)'),
    (208, 'R200', 80, 'DUAL', 'N', 'O', 'Normal Usage on both registers'),
    (209, 'R200', 90, 'RES',  'N', 'O', 'Normal Usage, additional reading'),
    (210, 'R200', 100, 'RES', 'N', 'O', 'Normal Usage, compare reading estimated'),
    (211, 'R200', 110, 'RES', 'N', 'O', 'Normal Usage, reader code LCK (reader code tab)'),
    (212, 'R200', 120, 'RES', 'N', 'O', 'Normal Usage, problem code LKG (problem code tab)');

INSERT INTO assetmanagement_water.address (addressline)
SELECT addr || CASE WHEN routeid = 'R100' THEN ' North Street' ELSE ' South Street' END
FROM sample_position ORDER BY addr;

INSERT INTO assetmanagement_water.watermeter (meterid, unittype, addresskey)
SELECT 'M' || sp.addr, sp.unittype, a.addresskey
FROM sample_position sp
JOIN assetmanagement_water.address a ON a.addressline LIKE sp.addr || ' %'
ORDER BY sp.addr;

INSERT INTO assetmanagement_water.meterposition (addresskey, position, assetkey, routekey, indexno, manualreview)
SELECT a.addresskey, 1, wm.assetkey, r.routekey, sp.indexno, sp.manualreview
FROM sample_position sp
JOIN assetmanagement_water.address a ON a.addressline LIKE sp.addr || ' %'
JOIN assetmanagement_water.watermeter wm ON wm.meterid = 'M' || sp.addr
JOIN metermanagement_water.route r ON r.routeid = sp.routeid;

INSERT INTO billing.account (accountno, addresskey, opendate, closedate)
SELECT 'A' || sp.addr, a.addresskey, current_date - 700,
       CASE WHEN sp.account = 'C' THEN current_date - 100 END
FROM sample_position sp
JOIN assetmanagement_water.address a ON a.addressline LIKE sp.addr || ' %'
ORDER BY sp.addr;

-- Readings: addr; days ago; reading; high reading; flags (cycle, estimate, no-read, ready); codes.
CREATE TEMPORARY TABLE sample_reading (
    addr         integer,
    daysago      integer,
    reading      numeric(14,3),
    highreading  numeric(14,3),
    iscycle      char(1),
    isestimate   char(1),
    isnoread     char(1),
    readyflag    char(1),
    readercode   varchar(20),
    problemcode  varchar(20),
    fieldnotes   varchar(400)
);

-- The history every position shares: 1000, 1030, 1060 (91, 61 and 31 days ago), billed.
INSERT INTO sample_reading
SELECT sp.addr, d.daysago, d.reading, d.highreading, 'Y', 'N', 'N', 'Y', NULL, NULL, NULL
FROM sample_position sp
CROSS JOIN (VALUES (91, 1000, 500), (61, 1030, 510), (31, 1060, 520)) AS d (daysago, reading, highreading)
WHERE sp.addr <> 210;

-- Position 210: the reading 31 days ago was estimated.
INSERT INTO sample_reading VALUES
    (210, 91, 1000, 0, 'Y', 'N', 'N', 'Y', NULL, NULL, NULL),
    (210, 61, 1030, 0, 'Y', 'N', 'N', 'Y', NULL, NULL, NULL),
    (210, 31, 1060, 0, 'Y', 'Y', 'N', 'Y', NULL, NULL, 'Estimated: no access');

-- The current readings (none for 110).
INSERT INTO sample_reading VALUES
    (101, 1, 1090, 0, 'Y', 'N', 'N', 'N', 'OK', NULL, NULL),
    (102, 1, 1110, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (103, 1, 1130, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (104, 1, 1160, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (105, 1, 1074, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (106, 1, 1067, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (107, 1, 1062, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (108, 1, 1060, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (109, 1, 1050, 0, 'Y', 'N', 'N', 'N', NULL, NULL, 'Dial reads lower than last month'),
    (201, 1, 1090, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (202, 1, 1090, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (203, 1, 1090, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (204, 1, 1090, 0, 'Y', 'N', 'N', 'N', 'DOG', NULL, 'Dog in yard, read over the fence'),
    (205, 1, 1090, 0, 'Y', 'N', 'N', 'N', NULL, 'BRK', 'Register glass broken'),
    (206, 1, 1090, 0, 'Y', 'N', 'N', 'Y', NULL, NULL, NULL),
    (207, 1, 0,    0, 'Y', 'N', 'Y', 'N', NULL, NULL, 'Could not read'),
    (208, 1, 1090, 530, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (209, 1, 1092, 0, 'N', 'N', 'N', 'N', NULL, NULL, 'Additional reading at customer request'),
    (210, 1, 1090, 0, 'Y', 'N', 'N', 'N', NULL, NULL, NULL),
    (211, 1, 1090, 0, 'Y', 'N', 'N', 'N', 'LCK', NULL, NULL),
    (212, 1, 1090, 0, 'Y', 'N', 'N', 'N', NULL, 'LKG', 'Water around the meter box');

INSERT INTO assetmanagement_water.meterreading
    (assetkey, addresskey, position, readingdatetime, reading, usage, billableusage,
     highreading, highusage, highbillableusage, iscycle, isestimate, isnoread, readyflag,
     readercode, problemcode, fieldnotes)
SELECT wm.assetkey, mp.addresskey, mp.position,
       current_date - sr.daysago + time '08:00',
       sr.reading,
       CASE WHEN sr.isnoread = 'Y' THEN 0
            ELSE coalesce(sr.reading - lag(sr.reading) OVER w, 0) END,
       CASE WHEN sr.isnoread = 'Y' THEN 0
            ELSE coalesce(sr.reading - lag(sr.reading) OVER w, 0) END,
       sr.highreading,
       CASE WHEN wm.unittype = 'DUAL' THEN coalesce(sr.highreading - lag(sr.highreading) OVER w, 0) ELSE 0 END,
       CASE WHEN wm.unittype = 'DUAL' THEN coalesce(sr.highreading - lag(sr.highreading) OVER w, 0) ELSE 0 END,
       sr.iscycle, sr.isestimate, sr.isnoread, sr.readyflag, sr.readercode, sr.problemcode, sr.fieldnotes
FROM sample_reading sr
JOIN assetmanagement_water.watermeter wm ON wm.meterid = 'M' || sr.addr
JOIN assetmanagement_water.meterposition mp ON mp.assetkey = wm.assetkey
WINDOW w AS (PARTITION BY sr.addr ORDER BY sr.daysago DESC)
ORDER BY sr.addr, sr.daysago DESC;

DROP TABLE sample_reading;
DROP TABLE sample_position;

-- Cycle C03 (route R300): the meter positions that the estimate and re-read tests change, so that
-- cycle C01 stays as the other tests expect it. Residential meters with the shared history, but:
-- 302 has no current reading, 304 no meter (and no readings), 306 a no-read left by the reader,
-- 310 no usage in its history (nothing to estimate from).
INSERT INTO metermanagement_water.readingcycle (code, description, periodstartdate, periodenddate) VALUES
    ('C03', 'Monthly cycle 3', current_date - 15, current_date + 15);
INSERT INTO metermanagement_water.route (routeid, description, readingcyclekey)
SELECT 'R300', 'East route', readingcyclekey FROM metermanagement_water.readingcycle WHERE code = 'C03';

-- addr; current reading (NULL: none); no-read; history readings 91, 61 and 31 days ago.
CREATE TEMPORARY TABLE sample_position (addr integer, current numeric(14,3), isnoread char(1), history numeric(14,3)[]);
INSERT INTO sample_position VALUES
    (301, 1067, 'N', '{1000,1030,1060}'),
    (302, NULL, 'N', '{1000,1030,1060}'),
    (303, 1060, 'N', '{1000,1030,1060}'),
    (304, NULL, 'N', '{}'),
    (305, 1130, 'N', '{1000,1030,1060}'),
    (306, 0,    'Y', '{1000,1030,1060}'),
    (307, 1050, 'N', '{1000,1030,1060}'),
    (308, 1062, 'N', '{1000,1030,1060}'),
    (309, 1160, 'N', '{1000,1030,1060}'),
    (310, 1000, 'N', '{1000,1000,1000}');

INSERT INTO assetmanagement_water.address (addressline)
SELECT addr || ' East Street' FROM sample_position ORDER BY addr;

INSERT INTO assetmanagement_water.watermeter (meterid, unittype, addresskey)
SELECT 'M' || sp.addr, 'RES', a.addresskey
FROM sample_position sp JOIN assetmanagement_water.address a ON a.addressline = sp.addr || ' East Street'
WHERE sp.addr <> 304 ORDER BY sp.addr;

INSERT INTO assetmanagement_water.meterposition (addresskey, position, assetkey, routekey, indexno)
SELECT a.addresskey, 1, wm.assetkey, r.routekey, (sp.addr - 300) * 10
FROM sample_position sp
JOIN assetmanagement_water.address a ON a.addressline = sp.addr || ' East Street'
LEFT JOIN assetmanagement_water.watermeter wm ON wm.meterid = 'M' || sp.addr
JOIN metermanagement_water.route r ON r.routeid = 'R300';

INSERT INTO billing.account (accountno, addresskey, opendate)
SELECT 'A' || sp.addr, a.addresskey, current_date - 700
FROM sample_position sp JOIN assetmanagement_water.address a ON a.addressline = sp.addr || ' East Street' ORDER BY sp.addr;

INSERT INTO assetmanagement_water.meterreading
    (assetkey, addresskey, position, readingdatetime, reading, usage, billableusage, isnoread, readyflag)
SELECT wm.assetkey, wm.addresskey, 1,
       current_date - r.daysago + time '08:00', r.reading, r.usage, r.usage, r.isnoread, r.readyflag
FROM sample_position sp
JOIN assetmanagement_water.watermeter wm ON wm.meterid = 'M' || sp.addr
CROSS JOIN LATERAL (VALUES
    (91, sp.history[1], 0, 'N', 'Y'),
    (61, sp.history[2], sp.history[2] - sp.history[1], 'N', 'Y'),
    (31, sp.history[3], sp.history[3] - sp.history[2], 'N', 'Y'),
    (1, sp.current, CASE WHEN sp.isnoread = 'Y' THEN 0 ELSE sp.current - sp.history[3] END, sp.isnoread, 'N'))
    AS r (daysago, reading, usage, isnoread, readyflag)
WHERE r.reading IS NOT NULL
ORDER BY sp.addr, r.daysago DESC;

DROP TABLE sample_position;
