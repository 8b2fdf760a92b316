select name, age, city from customers where age > @MinAge order by id
