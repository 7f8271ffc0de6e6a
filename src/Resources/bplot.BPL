a4
origin -10.35 -12.53 1 1
ff