-- Sample of the CC-CEDICT dictionary in the tables that DictionaryDatabase reads.
-- cedict_ts.db is made from this file; each table's rowid is its row number below.
create table dictionary (traditional text, simplified text, pinyin text, english text);
create table english (phrase text);
create table english_index (dictionary_id integer, english_id integer, relevance integer);
create table hanzi (traditional text, simplified text);
create table pinyin (syllable text, tone integer);
create table hp_index (dictionary_id integer, hanzi_id integer, pinyin_id integer, relevance integer);

insert into dictionary values
    ('花', '花', 'hua1', '/flower/blossom/to spend (money, time)/'),       -- 1
    ('話', '话', 'hua4', '/dialect/language/spoken words/speech/talk/words/'), -- 2
    ('草', '草', 'cao3', '/grass/straw/draft (of a document)/'),          -- 3
    ('花草', '花草', 'hua1 cao3', '/flowers and plants/'),                -- 4
    ('草地', '草地', 'cao3 di4', '/lawn/meadow/sod/turf/'),               -- 5
    ('梅花', '梅花', 'mei2 hua1', '/plum blossom/'),                      -- 6
    ('我', '我', 'wo3', '/I/me/my/'),                                     -- 7
    ('說話', '说话', 'shuo1 hua4', '/to speak/to say/to talk/talk/word/'); -- 8

insert into english values
    ('flower'), ('blossom'), ('plum blossom'), ('grass'), ('talk'), ('lawn'), ('speak'), ('plants'), ('me'), ('plum');

insert into english_index values
    (1, 1, 100), (4, 1, 20), (6, 1, 30),
    (1, 2, 90), (6, 2, 30),
    (6, 3, 100),
    (3, 4, 100), (4, 4, 20), (5, 4, 40),
    (2, 5, 80), (8, 5, 70),
    (5, 6, 100),
    (8, 7, 100),
    (4, 8, 60),
    (7, 9, 100),
    (6, 10, 20);

insert into hanzi values
    ('花', '花'), ('話', '话'), ('草', '草'), ('地', '地'), ('梅', '梅'), ('我', '我'), ('說', '说');

insert into pinyin values
    ('hua', 1), ('hua', 4), ('cao', 3), ('di', 4), ('mei', 2), ('wo', 3), ('shuo', 1);

insert into hp_index values
    (1, 1, 1, 100),
    (2, 2, 2, 100),
    (3, 3, 3, 100),
    (4, 1, 1, 60), (4, 3, 3, 60),
    (5, 3, 3, 70), (5, 4, 4, 40),
    (6, 5, 5, 80), (6, 1, 1, 40),
    (7, 6, 6, 100),
    (8, 7, 7, 70), (8, 2, 2, 40);
