-- Catálogos que la app copia a su carpeta de datos al iniciar por primera vez (MainActivityActions).
-- Tablas y columnas como las crea sqlite-net a partir de DB/Entities.

CREATE TABLE "DatabaseInfo"(
"id" integer primary key autoincrement not null,
"Update" integer,
"Version" varchar(50));
INSERT INTO "DatabaseInfo" VALUES (1, 0, '1.5');

CREATE TABLE "TMARCARED"(
"ID_MARCA" varchar(2),
"MARCA" varchar(50));
INSERT INTO "TMARCARED" VALUES ('01', 'Marca A');
INSERT INTO "TMARCARED" VALUES ('02', 'Marca B');
INSERT INTO "TMARCARED" VALUES ('03', 'Marca C');
INSERT INTO "TMARCARED" VALUES ('04', 'Marca D');
INSERT INTO "TMARCARED" VALUES ('99', 'Otra');

CREATE TABLE "TCOLOR"(
"ID_COLOR" varchar(2),
"COLOR" varchar(50));
INSERT INTO "TCOLOR" VALUES ('01', 'Blanco');
INSERT INTO "TCOLOR" VALUES ('02', 'Negro');
INSERT INTO "TCOLOR" VALUES ('03', 'Gris');
INSERT INTO "TCOLOR" VALUES ('04', 'Plata');
INSERT INTO "TCOLOR" VALUES ('05', 'Rojo');
INSERT INTO "TCOLOR" VALUES ('06', 'Azul');
INSERT INTO "TCOLOR" VALUES ('07', 'Otro');

CREATE TABLE "Oficinas"(
"id" integer,
"nombre" varchar(50),
"direccion" varchar(50),
"urlImagen" varchar(50),
"tipo" varchar(50),
"telefono" varchar(50),
"latitud" varchar(50),
"longitud" varchar(50),
"horario" varchar(50),
"estado" varchar(50),
"municipio" varchar(50));
INSERT INTO "Oficinas" VALUES (1, 'Oficina Centro', 'Av. Juárez 100, Centro', '', 'OFICINA', '5555550100', '19.4326', '-99.1332', 'Lunes a viernes de 9:00 a 18:00', 'Ciudad de México', 'Cuauhtémoc');
INSERT INTO "Oficinas" VALUES (2, 'Oficina Guadalajara', 'Av. Hidalgo 200, Centro', '', 'OFICINA', '3355550200', '20.6767', '-103.3475', 'Lunes a viernes de 9:00 a 18:00', 'Jalisco', 'Guadalajara');
INSERT INTO "Oficinas" VALUES (3, 'Oficina Monterrey', 'Av. Constitución 300, Centro', '', 'OFICINA', '8155550300', '25.6714', '-100.3097', 'Lunes a viernes de 9:00 a 18:00', 'Nuevo León', 'Monterrey');

CREATE TABLE "Estados"(
"id" integer primary key autoincrement not null,
"IDEstado" varchar(10),
"Estado" varchar(50));
INSERT INTO "Estados" VALUES (1, '1', 'Aguascalientes');
INSERT INTO "Estados" VALUES (2, '2', 'Baja California Norte');
INSERT INTO "Estados" VALUES (3, '3', 'Baja California Sur');
INSERT INTO "Estados" VALUES (4, '4', 'Campeche');
INSERT INTO "Estados" VALUES (5, '5', 'Coahuila');
INSERT INTO "Estados" VALUES (6, '6', 'Colima');
INSERT INTO "Estados" VALUES (7, '7', 'Chiapas');
INSERT INTO "Estados" VALUES (8, '8', 'Chihuahua');
INSERT INTO "Estados" VALUES (9, '9', 'Ciudad de México');
INSERT INTO "Estados" VALUES (10, '10', 'Durango');
INSERT INTO "Estados" VALUES (11, '11', 'Guanajuato');
INSERT INTO "Estados" VALUES (12, '12', 'Guerrero');
INSERT INTO "Estados" VALUES (13, '13', 'Hidalgo');
INSERT INTO "Estados" VALUES (14, '14', 'Jalisco');
INSERT INTO "Estados" VALUES (15, '15', 'Estado de México');
INSERT INTO "Estados" VALUES (16, '16', 'Michoacán');
INSERT INTO "Estados" VALUES (17, '17', 'Morelos');
INSERT INTO "Estados" VALUES (18, '18', 'Nayarit');
INSERT INTO "Estados" VALUES (19, '19', 'Nuevo León');
INSERT INTO "Estados" VALUES (20, '20', 'Oaxaca');
INSERT INTO "Estados" VALUES (21, '21', 'Puebla');
INSERT INTO "Estados" VALUES (22, '22', 'Querétaro');
INSERT INTO "Estados" VALUES (23, '23', 'Quintana Roo');
INSERT INTO "Estados" VALUES (24, '24', 'San Luis Potosí');
INSERT INTO "Estados" VALUES (25, '25', 'Sinaloa');
INSERT INTO "Estados" VALUES (26, '26', 'Sonora');
INSERT INTO "Estados" VALUES (27, '27', 'Tabasco');
INSERT INTO "Estados" VALUES (28, '28', 'Tamaulipas');
INSERT INTO "Estados" VALUES (29, '29', 'Tlaxcala');
INSERT INTO "Estados" VALUES (30, '30', 'Veracruz');
INSERT INTO "Estados" VALUES (31, '31', 'Yucatán');
INSERT INTO "Estados" VALUES (32, '32', 'Zacatecas');

CREATE TABLE "Municipios"(
"id" integer primary key autoincrement not null,
"IDEstado" varchar(10),
"IDMunicipio" varchar(10),
"Municipio" varchar(50));
INSERT INTO "Municipios" VALUES (1, '1', '001', 'Aguascalientes');
INSERT INTO "Municipios" VALUES (2, '2', '002', 'Mexicali');
INSERT INTO "Municipios" VALUES (3, '3', '003', 'La Paz');
INSERT INTO "Municipios" VALUES (4, '4', '002', 'Campeche');
INSERT INTO "Municipios" VALUES (5, '5', '030', 'Saltillo');
INSERT INTO "Municipios" VALUES (6, '6', '002', 'Colima');
INSERT INTO "Municipios" VALUES (7, '7', '101', 'Tuxtla Gutiérrez');
INSERT INTO "Municipios" VALUES (8, '8', '019', 'Chihuahua');
INSERT INTO "Municipios" VALUES (9, '9', '015', 'Cuauhtémoc');
INSERT INTO "Municipios" VALUES (10, '10', '005', 'Durango');
INSERT INTO "Municipios" VALUES (11, '11', '015', 'Guanajuato');
INSERT INTO "Municipios" VALUES (12, '12', '029', 'Chilpancingo de los Bravo');
INSERT INTO "Municipios" VALUES (13, '13', '048', 'Pachuca de Soto');
INSERT INTO "Municipios" VALUES (14, '14', '039', 'Guadalajara');
INSERT INTO "Municipios" VALUES (15, '15', '106', 'Toluca');
INSERT INTO "Municipios" VALUES (16, '16', '053', 'Morelia');
INSERT INTO "Municipios" VALUES (17, '17', '007', 'Cuernavaca');
INSERT INTO "Municipios" VALUES (18, '18', '017', 'Tepic');
INSERT INTO "Municipios" VALUES (19, '19', '039', 'Monterrey');
INSERT INTO "Municipios" VALUES (20, '20', '067', 'Oaxaca de Juárez');
INSERT INTO "Municipios" VALUES (21, '21', '114', 'Puebla');
INSERT INTO "Municipios" VALUES (22, '22', '014', 'Querétaro');
INSERT INTO "Municipios" VALUES (23, '23', '004', 'Othón P. Blanco');
INSERT INTO "Municipios" VALUES (24, '24', '028', 'San Luis Potosí');
INSERT INTO "Municipios" VALUES (25, '25', '006', 'Culiacán');
INSERT INTO "Municipios" VALUES (26, '26', '030', 'Hermosillo');
INSERT INTO "Municipios" VALUES (27, '27', '004', 'Centro');
INSERT INTO "Municipios" VALUES (28, '28', '041', 'Victoria');
INSERT INTO "Municipios" VALUES (29, '29', '033', 'Tlaxcala');
INSERT INTO "Municipios" VALUES (30, '30', '087', 'Xalapa');
INSERT INTO "Municipios" VALUES (31, '31', '050', 'Mérida');
INSERT INTO "Municipios" VALUES (32, '32', '056', 'Zacatecas');

CREATE TABLE "CatPreguntas"(
"id" integer primary key autoincrement not null,
"Pregunta" varchar(50));
INSERT INTO "CatPreguntas" VALUES (1, '¿Cuál es el nombre de su primera mascota?');
INSERT INTO "CatPreguntas" VALUES (2, '¿En qué ciudad nació su madre?');
INSERT INTO "CatPreguntas" VALUES (3, '¿Cuál es su comida favorita?');
INSERT INTO "CatPreguntas" VALUES (4, '¿Cómo se llamaba su mejor amigo de la infancia?');
