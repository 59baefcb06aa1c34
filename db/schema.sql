-- Tables of the challan payment page. Deductions arrive from the text import; the page turns a
-- month's locked deductions into challans, TTUM/GEFU transfer files and OLTAS upload files.
CREATE TABLE IF NOT EXISTS branch (
    branch_id   integer PRIMARY KEY,
    branch_code varchar(10) NOT NULL,
    branch_name varchar(100) NOT NULL,
    zone_code   varchar(10),
    bsr_code    varchar(10)
);

-- account_type: 101 staff, 102 other parties, 103 vendor (chkType1-3)
CREATE TABLE IF NOT EXISTS section (
    section_id        integer PRIMARY KEY,
    section_name      varchar(10) NOT NULL,
    form_type         varchar(5) NOT NULL,
    nature_of_payment varchar(5) NOT NULL,
    account_type      integer NOT NULL
);

CREATE TABLE IF NOT EXISTS branch_account (
    branch_id  integer NOT NULL REFERENCES branch,
    form_type  varchar(5) NOT NULL,
    account_no varchar(20) NOT NULL,
    PRIMARY KEY (branch_id, form_type)
);

CREATE TABLE IF NOT EXISTS parked_amount (
    branch_id integer NOT NULL REFERENCES branch,
    form_type varchar(5) NOT NULL,
    fin_year  integer NOT NULL,
    month     integer NOT NULL,
    amount    numeric(15,2) NOT NULL,
    PRIMARY KEY (branch_id, form_type, fin_year, month)
);

CREATE TABLE IF NOT EXISTS challan (
    id             serial PRIMARY KEY,
    branch_id      integer NOT NULL REFERENCES branch,
    section_id     integer NOT NULL REFERENCES section,
    is_company     boolean NOT NULL,
    fin_year       integer NOT NULL,
    month          integer NOT NULL,
    income_tax     numeric(15,2) NOT NULL DEFAULT 0,
    surcharge      numeric(15,2) NOT NULL DEFAULT 0,
    cess           numeric(15,2) NOT NULL DEFAULT 0,
    bank_code      integer NOT NULL,
    challan_no     varchar(20),
    challan_date   date,
    transaction_no varchar(30),
    ttum_generated boolean NOT NULL DEFAULT false,
    oltas_generated boolean NOT NULL DEFAULT false,
    rt_file_no     integer
);

CREATE TABLE IF NOT EXISTS deduction (
    id          serial PRIMARY KEY,
    branch_id   integer NOT NULL REFERENCES branch,
    section_id  integer NOT NULL REFERENCES section,
    fin_year    integer NOT NULL,
    month       integer NOT NULL,
    is_company  boolean NOT NULL,
    income_tax  numeric(15,2) NOT NULL DEFAULT 0,
    surcharge   numeric(15,2) NOT NULL DEFAULT 0,
    cess        numeric(15,2) NOT NULL DEFAULT 0,
    is_locked   boolean NOT NULL DEFAULT true,
    is_excluded boolean NOT NULL DEFAULT false,
    challan_id  integer REFERENCES challan ON DELETE SET NULL
);

CREATE TABLE IF NOT EXISTS temp_challan (
    id          serial PRIMARY KEY,
    branch_id   integer NOT NULL REFERENCES branch,
    section_id  integer NOT NULL REFERENCES section,
    is_company  boolean NOT NULL,
    fin_year    integer NOT NULL,
    month       integer NOT NULL,
    quarter     integer NOT NULL,
    income_tax  numeric(15,2) NOT NULL DEFAULT 0,
    surcharge   numeric(15,2) NOT NULL DEFAULT 0,
    cess        numeric(15,2) NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS oltas_status (
    id         serial PRIMARY KEY,
    month      integer NOT NULL,
    fin_year   integer NOT NULL,
    p2         integer NOT NULL,
    p3         integer NOT NULL,
    b1         boolean NOT NULL,
    b2         boolean NOT NULL,
    b3         boolean NOT NULL,
    b4         boolean NOT NULL,
    created_on timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS oltas_log (
    id         serial PRIMARY KEY,
    details    text,
    ttum_file  varchar(260),
    oltas_file varchar(260),
    created_on timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS data_audit (
    id         serial PRIMARY KEY,
    code       varchar(20) NOT NULL,
    user_id    integer NOT NULL,
    message    text,
    branch_id  integer,
    created_on timestamp NOT NULL DEFAULT now()
);

-- MakePaymentDisabled ("true"/"false"), RTFileNo (the next RT file number)
CREATE TABLE IF NOT EXISTS setting (
    name  varchar(50) PRIMARY KEY,
    value varchar(100) NOT NULL
);

INSERT INTO setting (name, value) VALUES ('RTFileNo', '1') ON CONFLICT (name) DO NOTHING;
