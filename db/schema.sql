-- Tables that the document register page reads. Date and completion columns are text:
-- '' when empty, DD.MM.YYYY otherwise, as the page's SQL compares them.

-- Users and units: a user's parent is the key of its unit, whose own parent is '0_'.
CREATE TABLE IF NOT EXISTS login9 (
    key    text,
    text   text,
    parent text NOT NULL,
    viv    boolean NOT NULL
);

-- Organisations.
CREATE TABLE IF NOT EXISTS rekv (
    nn   numeric,
    naim text
);

-- Incoming documents.
CREATE TABLE IF NOT EXISTS vx (
    nom       integer,
    org       numeric,
    datt0     text DEFAULT '',
    dkk0      text DEFAULT '',
    nmestonah text DEFAULT '',
    dsnk0     text DEFAULT '',
    ktr       boolean DEFAULT false,
    pop1 text, pop2 text, pop3 text, pop4 text, pop5 text
);

-- Outgoing documents.
CREATE TABLE IF NOT EXISTS ish (
    nomis     integer,
    org       numeric,
    datt0     text DEFAULT '',
    dsk0      text DEFAULT '',
    nmestonah text DEFAULT '',
    datisp0   text DEFAULT '',
    kon       boolean DEFAULT false,
    pop1 text, pop2 text, pop3 text, pop4 text, pop5 text
);

-- Internal documents.
CREATE TABLE IF NOT EXISTS vnu (
    nomis     integer,
    org       numeric,
    datt0     text DEFAULT '',
    dsk0      text DEFAULT '',
    nmestonah text DEFAULT '',
    datisp0   text DEFAULT '',
    kon       boolean DEFAULT false,
    pop1 text, pop2 text, pop3 text, pop4 text, pop5 text
);
