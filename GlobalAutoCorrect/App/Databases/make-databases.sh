#!/usr/bin/env bash
# Builds the language databases GAC_en_GB.db and GAC_en_US.db beside this script with python3's sqlite3
# from Debian's word lists: apt-get install -y wbritish wamerican
set -eu
cd "$(dirname "$0")"
python3 - <<'PYTHON'
import os, re, sqlite3

# incorrect, British correction, American correction where it differs
misspellings = """teh the
recieve receive
seperate separate
definately definitely
occured occurred
occurence occurrence
untill until
wich which
becuase because
beleive believe
acheive achieve
adress address
agressive aggressive
apparantly apparently
begining beginning
buisness business
comming coming
commitee committee
concious conscious
embarass embarrass
enviroment environment
existance existence
finaly finally
foriegn foreign
freind friend
goverment government
happend happened
immediatly immediately
independant independent
knowlege knowledge
neccessary necessary
noticable noticeable
occassion occasion
persistant persistent
posession possession
publically publicly
realy really
reccomend recommend
relevent relevant
rythm rhythm
succesful successful
suprise surprise
tommorow tomorrow
truely truly
wierd weird
accomodate accommodate
arguement argument
favourate favourite favorite
behavour behaviour behavior
neigbour neighbour neighbor
colur colour color
orginisation organisation organization
reconise recognise recognize
analize analyse analyze
travled travelled traveled"""

for name, words, column in (("GAC_en_GB.db", "/usr/share/dict/british-english", 1),
                            ("GAC_en_US.db", "/usr/share/dict/american-english", -1)):
    if os.path.exists(name):
        os.remove(name)
    with open(words, encoding="utf-8") as file:
        known = sorted({line.strip() for line in file if re.fullmatch(r"[a-z]+", line.strip())})
    database = sqlite3.connect(name)
    database.executescript("""
        create table Words (Word TEXT PRIMARY KEY);
        create table AutoCorrections (Incorrect TEXT PRIMARY KEY, Correct TEXT, Removed INTEGER);
        create table WordList (Word TEXT, WordTextList TEXT, WordDictionaryList TEXT);
        create table WordCategoryMappings (Topic TEXT PRIMARY KEY, Category TEXT);""")
    database.executemany("insert into Words (Word) values (?)", ((word,) for word in known))
    database.executemany("insert into AutoCorrections (Incorrect, Correct, Removed) values (?, ?, 0)",
                         ((line.split()[0], line.split()[column]) for line in misspellings.splitlines()))
    database.commit()
    database.execute("vacuum")
    database.close()
PYTHON
