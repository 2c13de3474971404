// Stand-ins in this project: see the subfolders (each file says what it stands in for).
