// SQLite4Unity3d's connection is sqlite-net's (NuGet sqlite-net-pcl).
global using SQLiteConnection = SQLite.SQLiteConnection;
global using SQLiteOpenFlags = SQLite.SQLiteOpenFlags;
