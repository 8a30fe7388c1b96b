-- The example's data: customers, and one filter reference over them.
DROP TABLE IF EXISTS Customer;

CREATE TABLE Customer (
	CustomerId integer PRIMARY KEY,
	Name varchar(100) NOT NULL,
	City varchar(100) NOT NULL,
	Balance numeric(10, 2) NOT NULL
);

INSERT INTO Customer VALUES
	(1, 'Ada Lovelace', 'London', 1200.00),
	(2, 'Blaise Pascal', 'Paris', 80.50),
	(3, 'Charles Babbage', 'London', 0.00),
	(4, 'Grace Hopper', 'New York', 560.25),
	(5, 'Alan Turing', 'Manchester', 3000.00),
	(6, 'Marie Curie', 'Paris', 450.00);

INSERT INTO FilterReference VALUES (1, 'Customers', 'customers', true, true, 'London customers');

INSERT INTO FilterableColumn VALUES
	(1, 1, 'Name', 'Customer'),
	(2, 1, 'City', 'Customer'),
	(3, 1, 'Balance', 'Customer');

INSERT INTO Filter VALUES
	('1', 1, 'London customers', 'System'),
	('2', 1, 'Large balances', 'System'),
	('3', 1, 'Parisians over 100', 'User'),
	('4', 1, 'By phone number', 'User');

INSERT INTO FilterCriteriaTerm VALUES
	('1', '1', 1, 'City', 'equals', 'London'),
	('2', '2', 1, 'Balance', 'greater than', '1000'),
	('3', '3', 1, 'City', 'equals', 'Paris'),
	('4', '3', 2, 'Balance', 'greater than', '100'),
	('5', '4', 1, 'Phone', 'contains', '555');
