global using CMN;
