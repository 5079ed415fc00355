-- Schema of the agent's local database (DatabaseCE), executed by Utils.copyDBFile on a fresh database file.
-- Column types as DatabaseCE reads them: int -> int, integer -> long, nvarchar -> string, image -> byte[], datetime -> DateTime.
create table profile_detail (
    id integer primary key autoincrement,
    profile_id nvarchar(64) not null,
    profile_name nvarchar(256),
    user_location nvarchar(256),
    fqln nvarchar(256),
    user_profile_id nvarchar(64),
    profile_data image,
    created_date datetime,
    profile_type nvarchar(64),
    show_on_ui int default 1
);
create table profile_config_details (
    id integer primary key autoincrement,
    test_profile_id nvarchar(64) not null,
    prop_type nvarchar(64),
    prop_name nvarchar(64),
    prop_value nvarchar(256)
);
create table test_profile_execution (
    id integer primary key autoincrement,
    test_profile_id nvarchar(64),
    profile_name nvarchar(256),
    profile_status nvarchar(32),
    created_date datetime,
    finished_date datetime,
    execution_mode nvarchar(32),
    fqln nvarchar(256),
    location_type nvarchar(64),
    wfsm_profile_id nvarchar(64),
    profile_data image,
    result image,
    latitude nvarchar(32),
    longitude nvarchar(32),
    retry_count int default 0
);
create table profile_execution_results (
    id integer primary key autoincrement,
    execution_id integer not null,
    test_name nvarchar(64),
    status nvarchar(32),
    created_date datetime,
    results image
);
